/*
 * Picks an id at random from the weighted rows of a drop table in the "drops" config. A row may
 * point to another drop table, which is then resolved the same way, so a spawn pool can nest to
 * any depth before reaching an item id.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropSystem : MonoBehaviour
{
	private JSONConfigLoader dropsConfig;

	void Awake()
	{
		dropsConfig = gameObject.AddComponent<JSONConfigLoader> ();
		dropsConfig.loadConfig ("drops");
	}

	public string GetRandomItemId(string dropId)
	{
		int[] weights = dropsConfig.getInts (dropId, "weight");
		string[] resultIds = dropsConfig.getStrings (dropId, "resultId");
		string[] resultTypes = dropsConfig.getStrings (dropId, "resultType");
		if (dropId == string.Empty) {
			throw new UnityException("Error: DropSystem received empty dropId.");
		}
		int randomIndex = GetRandomWeightedIndex (weights);
		// Catches a roll past the end of the result rows, such as when a table has no rows.
		if (randomIndex > resultTypes.Length - 1) {
			throw new UnityException ("Tried index: " + randomIndex + " for array of length:" + resultTypes.Length + ", dropId:" + dropId);
		}
		if (resultTypes [randomIndex] == "item") {
			return resultIds [randomIndex];
		} else if (resultTypes [randomIndex] == "drop") {
			// A "drop" result starts a new weighted roll on the named table.
			return GetRandomItemId (resultIds [randomIndex]);
		} else {
			throw new UnityException ("DropSystem found an unexpected result type: " + resultTypes [randomIndex]);
		}
	}

	/// <summary>
	/// Builds running totals of the weights and returns the first slot whose total exceeds the
	/// roll. With weights [3, 1], the totals are [3, 4]: rolls 0 to 2 pick index 0 and roll 3 picks
	/// index 1.
	/// </summary>
	int GetRandomWeightedIndex(int[] weights)
	{
		List<int> weightsSum = new List<int> ();
		int sum = 0;
		foreach (int weight in weights) {
			weightsSum.Add(weight + sum);
			sum += weight;
		}
		// The int overload of Random.Range is used, so the roll is a whole number from 0 up to sum
		// - 1.
		float randomIndexOfWeights = Random.Range (0, sum);
		int resultIndex = 0;

		foreach (int weightSum in weightsSum) {
			if (randomIndexOfWeights < weightSum) {
				break;
			}
			resultIndex++;
		}
		return resultIndex;
	}
}
