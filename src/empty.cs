/*
 * Card behaviour whose clash does nothing and finishes after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class empty : CardBehavior {
  public override void Awake() {
    base.Awake();
  }

  public override IEnumerator OnClash(CardController playerCard) {
    yield return null;
  }
}
