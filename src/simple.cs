/*
 * Card behaviour whose clash only plays the card's configured clash sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class simple : CardBehavior {
  public override void Awake() {
    base.Awake();
  }

  public override IEnumerator OnClash(CardController playerCard) {
    SoundManager.instance.PlaySingle(cardController.model.clashSound);
    yield return null;
  }
}
