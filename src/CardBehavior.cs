/*
 * Base component for card behaviors: virtual hooks for spawn, clash, turn and weapon damage, with
 * a reference to the card's controller set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardBehavior : MonoBehaviour
{
	public int cardState = 0;
	protected CardController cardController;
	public bool isStatusEffect = false;
	public bool firstTurn = true;

	public virtual void Awake()
	{
		cardController = GetComponent<CardController> ();
	}

	public virtual void OnSpawn()
	{
		
	}

	public virtual IEnumerator OnClash(CardController playerCard)
	{
		yield return null;
	}

	public virtual void OnTurn()
	{
		
	}

	/// <summary>
	/// The default reaction to weapon damage removes HP only from cards that track HP. An hpCap of
	/// -1 marks a card without HP.
	/// </summary>
	public virtual void OnWeaponDamage(int damage)
	{
		if (cardController.model.hpCap != -1) {
			cardController.LoseHp (damage);
		}
	}
}
