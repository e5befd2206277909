/*
 * Card behaviour that adds items to the clashing player's inventory on clash: the item id is this
 * card's additional field and the amount is its value. Both are read at clash time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class manual : CardBehavior {

  private string manualId;
  private int amount;

  public override void Awake() {
    base.Awake();
  }

  public override IEnumerator OnClash(CardController playerCard) {
    SoundManager.instance.PlaySingle("sfx/manual");
    manualId = cardController.model.additional;
    amount = cardController.model.value;
    playerCard.gameObject.GetComponentInChildren<Player>().inventory.AddItem(manualId, amount);
    yield return null;
  }
}
