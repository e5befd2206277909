/*
 * Ability that restores the player card's HP by the trigger's power.
 */
using UnityEngine;

public class first_aid : AbilityBehavior {

  public override void Trigger(int power) {
    CardController playerCard = battleField.GetCardByIndex(battleField.GetPlayerIndex());
    playerCard.GainHp(power);
  }
}
