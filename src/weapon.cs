/*
 * Card behaviour that, on clash, passes this card's value, id and additional field to the player's
 * GainWeapon, then plays the card's clash sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class weapon : CardBehavior {
  public override void Awake() {
    base.Awake();
  }

  public override IEnumerator OnClash(CardController playerCard) {
    playerCard.GetComponentInChildren<Player>().GainWeapon(cardController.GetValue(), cardController.GetId(), cardController.model.additional);
    SoundManager.instance.PlaySingle(cardController.model.clashSound);
    yield return null;
  }
}
