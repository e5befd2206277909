/*
 * Gives one access point to a card's model, viewer and mover components. It handles stat changes,
 * death and destruction checks, and grid-neighbour queries. Stat changes update the model, clamp
 * the value, then call UpdateUI. UpdateUI redraws life, value and image from the model and snaps
 * the card to the position for its index. A cap of -1 means the card has no such stat, so it is
 * hidden, ignored by damage, and cannot cause death or destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardController : MonoBehaviour
{
	public CardModel model;
	public CardViewer viewer;
	public CardMover mover;
	public CardBehavior behavior;
	
	/// <summary>
	/// Lookup tables for the nine board indices: x is index / 3 and y is index % 3. Index 5 maps to
	/// x 1, y 2.
	/// </summary>
	int[] xPositions = { 0, 0, 0, 1, 1, 1, 2, 2, 2 };
	int[] yPositions = { 0, 1, 2, 0, 1, 2, 0, 1, 2 };

	void Awake()
	{
		model = this.gameObject.GetComponent<CardModel> ();
		viewer = this.gameObject.GetComponent<CardViewer> ();
		mover = this.gameObject.GetComponent<CardMover> ();
	}

	void Start()
	{
		UpdateUI (false);
	}

	public void SetIndex(int index) {
		model.index = index;
	}

	public void SpawnRandom(string spawnPool, int turnCount, string worldId)
	{
		model.Spawn (spawnPool, turnCount, worldId);
	}

	public string GetId()
	{
		return model.id;
	}

	public Vector2 GetCoordinates()
	{
		return mover.GetCardLayoutCoordinates (GetIndex ());
	}

	/// <summary>
	/// Only the first CardBehavior found via GetComponent gets the clash, and the caller waits for
	/// its coroutine.
	/// </summary>
	public IEnumerator OnClash(CardController playerCard)
	{
		CardBehavior cardBehavior = this.GetComponent<CardBehavior>();
		if (cardBehavior) {
			yield return StartCoroutine(cardBehavior.OnClash(playerCard));
		}
		yield return null;
	}

	/// <summary>
	/// Also resets the transform to the position of the current index, so calling this right after
	/// an index change moves the card there instantly.
	/// </summary>
	public void UpdateUI(bool animate = true)
	{
		if(model.hpCap != -1) {
			viewer.ShowLife ();
		} else {
			viewer.HideLife ();
		}
		if (model.valueCap != -1) {
			viewer.ShowValue ();
		} else {
			viewer.HideValue ();
		}
		viewer.SetCardImage(model.asset);
		viewer.SetLifeText(GetLifeString(), animate);
		viewer.SetValueText(model.value.ToString(), animate);
		CardMover cardMover = this.gameObject.GetComponent<CardMover> ();
		if (cardMover) {
			cardMover.SetPosition (GetIndex());
		}
	}

	public string GetCardType()
	{
		return model.cardType;
	}

	public int GetIndex() {
		return model.index;
	}

	/// <summary>
	/// True only for cards directly beside each other (Manhattan distance 1). Index 4 (1,1) and
	/// index 1 (0,1) are neighbours; index 0 (0,0) is at distance 2, so it is not.
	/// </summary>
	public bool IsNeighbor(int index)
	{
		int currentIndex = GetIndex ();
		int xDistance = Mathf.Abs (xPositions [index] - xPositions [currentIndex]);
		int yDistance = Mathf.Abs (yPositions [index] - yPositions [currentIndex]);
		if (xDistance + yDistance == 1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Neighbours sharing the same x in the tables, meaning the same group of three indices. For
	/// index 4 this gives 3 and 5.
	/// </summary>
	public int[] GetXNeighbors()
	{
		int currentIndex = GetIndex ();
		List<int> xNeighbors = new List<int> ();
		for (int i = 0; i < 9; ++i) {
			int xDistance = Mathf.Abs(xPositions[i] - xPositions[currentIndex]);
			if (xDistance == 0 && IsNeighbor(i)) {
				xNeighbors.Add (i);
			}
		}
		return xNeighbors.ToArray();
	}

	/// <summary>
	/// Neighbours sharing the same y in the tables. For index 4 this gives 1 and 7.
	/// </summary>
	public int[] GetYNeighbors()
	{
		int currentIndex = GetIndex ();
		List<int> yNeighbors = new List<int> ();
		for (int i = 0; i < 9; ++i) {
			int yDistance = Mathf.Abs (yPositions [i] - yPositions [currentIndex]);
			if (yDistance == 0 && IsNeighbor(i)) {
				yNeighbors.Add (i);
			}
		}
		return yNeighbors.ToArray();
	}

	/// <summary>
	/// Player cards show HP over its cap, such as "7/10". Other cards show HP alone.
	/// </summary>
	private string GetLifeString() {
		if (model.cardType == "player") {
			return model.hp.ToString () + "/" + model.hpCap.ToString ();
		}
		return model.hp.ToString ();
	}

	public int GetValue()
	{
		return model.value;
	}

	public int GetHp()
	{
		return model.hp;
	}

	public void DestroyCard()
	{
		Destroy (this.gameObject);
	}

	/// <summary>
	/// HP is clamped at 0, so a large hit never leaves a negative value on display.
	/// </summary>
	public void LoseHp(int hpAmount) {
		model.hp -= hpAmount;
		if (model.hp < 0) {
			model.hp = 0;
		}
		UpdateUI ();
	}

	public void LoseValue(int amount) {
		model.value -= amount;
		if (model.value < 0) {
			model.value = 0;
		}
		UpdateUI ();
	}

	/// <summary>
	/// Damages both HP and value on cards that have both.
	/// </summary>
	public void WeaponDamage(int damage)
	{
		viewer.SpawnVfx ("RedExplosion");
		if (model.hpCap != -1) {
			LoseHp (damage);
		}
		if (model.valueCap != -1) {
			LoseValue (damage);
		}
	}

	public void GainHp(int hpAmount) {
		viewer.SpawnVfx ("RegenerateGreen");
		model.hp += hpAmount;
		// HP is capped only when the card has a cap. Without one, healing is unbounded.
		if (model.hpCap != -1 && model.hp > model.hpCap) {
			model.hp = model.hpCap;
		}
		UpdateUI ();
	}

	private bool CanDie() {
		if (model.hpCap != -1) {
			return true;
		}
		return false;
	}

	private bool CanBeDestroyed() {
		if (model.valueCap != -1) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// The hpCap check matters because hp defaults to -1 on cards without HP, which alone would
	/// count as dead.
	/// </summary>
	public bool IsDead()
	{
		if(model.hp <= 0 && CanDie()) {
			return true;
		}
		return false;
	}
	public bool IsDestroyed()
	{
		if(model.value <= 0 && CanBeDestroyed()) {
			return true;
		}
		return false;
	}

	public void DumpInfoToDebug()
	{
		Debug.Log ("Type: " + model.cardType);
		Debug.Log ("Number of X Neighbors: " + GetXNeighbors().Length);
	}
}
