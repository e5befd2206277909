/*
 * Ability that calls GainWeapon with the power, "fluxphaser" and an empty third argument, then
 * shows a blue sparkle; activation plays the plane sound.
 */
using UnityEngine;

public class sidearm : AbilityBehavior {

  public override void Trigger(int power) {
    Player player = battleField.GetPlayer();
    player.GainWeapon(power, "fluxphaser", string.Empty);
    battleField.GetPlayerCard().viewer.SpawnVfx("SparkleBlue", 0, 0);
    SoundManager.instance.PlaySingle("sfx/sparkle");
  }

  public override void TriggerSound() {
    SoundManager.instance.PlaySingle("sfx/plane");
  }
}
