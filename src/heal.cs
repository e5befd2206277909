/*
 * Card behaviour that restores the clashing player's HP by this card's value and plays a sparkle
 * sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class heal : CardBehavior {
  public override void Awake() {
    base.Awake();
  }

  public override IEnumerator OnClash(CardController playerCard) {
    playerCard.GainHp(cardController.GetValue());
    SoundManager.instance.PlaySingle("sfx/sparkle");
    yield return null;
  }
}
