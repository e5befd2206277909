/*
 * Ability that hits every enemy card with weapon damage equal to its power, playing an explosion
 * effect and sound on each; activation plays a plane sound.
 */
using UnityEngine;

public class airstrike : AbilityBehavior {

  public override void Trigger(int power) {
    foreach (CardController cardController in battleField.GetCards()) {
      if (cardController.GetCardType() == "enemy") {
        cardController.viewer.SpawnVfx("SpikyBlastRed", 0, 0);
        SoundManager.instance.PlaySingle("sfx/explosion");
        cardController.WeaponDamage(power);
      }
    }
  }

  public override void TriggerSound() {
    SoundManager.instance.PlaySingle("sfx/plane");
  }
}
