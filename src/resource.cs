/*
 * Resource card behaviour. A clash adds this card's value to GameState's temporary currency
 * counter and signals OnResourceCollect. It also signals OnResource1Collect for quartz or
 * OnResource2Collect for gemdonium, then plays its clash sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class resource : CardBehavior {
  public override void Awake() {
    base.Awake();
  }

  public override IEnumerator OnClash(CardController playerCard) {
    GameState gameState = GameObject.Find("GameState").GetComponent<GameState>();
    gameState.tempCurrencyCounter.AddAmount(cardController.GetValue());
    gameState.SendSignal( "OnResourceCollect");
    switch(cardController.GetId())
    {
      case "quartz":
        gameState.SendSignal( "OnResource1Collect");
        break;
      case "gemdonium":
        gameState.SendSignal( "OnResource2Collect");
        break;
      // Any other id sends only the general OnResourceCollect signal.
      default:
        break;
    }

    SoundManager.instance.PlaySingle(cardController.model.clashSound);
    yield return null;
  }
}
