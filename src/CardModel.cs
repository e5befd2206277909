/*
 * Holds one card's stats and type data and fills them from config. LoadCard reads a card id's row
 * from the "cards" config and scales its value and HP ranges with the "difficultyScalers" config
 * by turn and world. It then rolls the starting stats and attaches the listed behavior components.
 * Spawn first asks the DropSystem on the same object to turn a spawn pool into a card id. Each
 * card loads its own copy of both configs in Awake.
 */
using System.Linq;
using UnityEngine;

public class CardModel : MonoBehaviour
{
	public int posX;
	public int posY;
	public int index;
	public string id;
	public int hp = -1;
	public int hpCap = -1;
	public int value = -1;
	public int valueCap = -1;
	public string cardType;
	public string asset;
	public string drop;
	public string additional;
	public string clashSound;
	private JSONConfigLoader cardsConfig;
	private JSONConfigLoader difficultyScalersConfig;

	void Awake()
	{
		cardsConfig = gameObject.AddComponent<JSONConfigLoader> ();
		cardsConfig.loadConfig ("cards");
		difficultyScalersConfig = gameObject.AddComponent<JSONConfigLoader> ();
		difficultyScalersConfig.loadConfig ("difficultyScalers");
	}

	public void LoadCard(string id, int turnCount = 0, string worldId = "")
	{
		this.id = id;
		cardType = cardsConfig.getString (id, "cardType");
		asset = cardsConfig.getString (id, "asset");
		drop = cardsConfig.getString (id, "drop");
		additional = cardsConfig.getString (id, "additional");
		clashSound = cardsConfig.getString (id, "clashSound");
		int valueMin = cardsConfig.getInt (id, "valueMin");
		int valueMax = cardsConfig.getInt (id, "valueMax");
		int valueCap = cardsConfig.getInt (id, "valueCap");
		int hpMin = cardsConfig.getInt (id, "hpMin");
		int hpMax = cardsConfig.getInt (id, "hpMax");
		int hpCap = cardsConfig.getInt (id, "hpCap");
		// Min, max and cap are each multiplied by the scale factor and floored. With a factor of
		// 1.5, a valueMin of 4 becomes 6 and a valueMax of 5 becomes 7.
		valueMin = Mathf.FloorToInt (GetDifficultyScaleFactor (turnCount, cardType, "value", worldId) * valueMin);
		valueMax = Mathf.FloorToInt (GetDifficultyScaleFactor (turnCount, cardType, "value", worldId) * valueMax);
		this.valueCap = Mathf.FloorToInt (GetDifficultyScaleFactor (turnCount, cardType, "value",worldId) * valueCap);
		hpMin = Mathf.FloorToInt (GetDifficultyScaleFactor (turnCount, cardType, "hp", worldId) * hpMin);
		hpMax = Mathf.FloorToInt (GetDifficultyScaleFactor (turnCount, cardType, "hp", worldId) * hpMax);
		this.hpCap = Mathf.FloorToInt (GetDifficultyScaleFactor (turnCount, cardType, "hp", worldId) * hpCap);
		value = getRandomValue(valueMin, valueMax);
		hp = getRandomValue(hpMin, hpMax);
		string behaviorsString = cardsConfig.getString (id, "behaviors");
		// Behaviors are a comma-separated list of type names. Empty entries from stray commas are
		// dropped by AddCardBehavior.
		string[] behaviors = behaviorsString.Split (new string[]{","}, System.StringSplitOptions.None);
		foreach (string behavior in behaviors) {
			AddCardBehavior (behavior);
		}
	}

	/// <summary>
	/// The id is resolved as a type name via System.Type.GetType and added as a component. With
	/// unique set, a second copy of an existing behavior is refused and null is returned.
	/// </summary>
	public CardBehavior AddCardBehavior(string behaviorId, bool unique = true)
	{
		if (behaviorId == string.Empty) {
			return null;
		}
		if (unique && HasCardBehavior (behaviorId)) {
			Debug.Log ("Behavior already on card: " + behaviorId);
			return null;
		}
		return (CardBehavior)gameObject.AddComponent (System.Type.GetType (behaviorId));
	}

	public bool HasCardBehavior(string behaviorId)
	{
		if (behaviorId == string.Empty) {
			return false;
		}
		if (System.Type.GetType (behaviorId) == null) {
			Debug.LogWarning ("Missing behavior implementation: " + behaviorId);
			return false;
		}
		if (gameObject.GetComponent (System.Type.GetType (behaviorId))) {
			return true;
		}
		return false;
	}

	public void Spawn(string spawnPool, int turnCount = 0, string worldId = "")
	{
		LoadCard (this.GetComponent<DropSystem> ().GetRandomItemId (spawnPool), turnCount, worldId);
	}

	/// <summary>
	/// Looks up the world's row for cardType_attribute, such as "enemy_hp", and returns 1 when no
	/// such row exists. Each turn limit reached moves one step along the multipliers. With
	/// turnLimits [10, 20] and multipliers [1, 1.5, 2], turn 5 gives 1, turn 15 gives 1.5, and turn
	/// 25 gives 2.
	/// </summary>
	private float GetDifficultyScaleFactor(int turnCount, string cardType, string attribute, string worldId)
	{
		string[] attributes = difficultyScalersConfig.getStrings (worldId, "attribute");
		string scaleAttribute = cardType + "_" + attribute;
		if (!attributes.Contains (scaleAttribute)) {
			return 1;
		}
		int[] turnLimits = difficultyScalersConfig.getIntArrayByFields (worldId, "attribute", scaleAttribute, "turnLimits");
		float[] multipliers = difficultyScalersConfig.getFloatArrayByFields (worldId, "attribute", scaleAttribute, "multipliers");
		if (turnLimits.Length + 1 != multipliers.Length) {
			throw new UnityException ("Can't get difficulty scale factor: Turn limit array should be one smaller than multipliers array");
		}
		int multiplyIndex = 0;
		// Stops at the first limit not yet reached, so limits are read as ascending.
		foreach (int turnLimit in turnLimits) {
			if (turnCount >= turnLimit) {
				multiplyIndex++;
			} else {
				break;
			}
		}
		return multipliers [multiplyIndex];
	}

	public int getRandomValue(int min, int max)
	{
		// Random.Range with ints excludes the upper bound, so the +1 makes max reachable. A range
		// of 2 to 4 yields 2, 3 or 4.
		return Random.Range (min, max + 1);
	}
}
