/*
 * Ability that calls GainWeapon with the power, "incinerator" and "burn", then shows a yellow
 * sparkle; activation plays the plane sound.
 */
using UnityEngine;

public class flamer : AbilityBehavior {

  public override void Trigger(int power) {
    Player player = battleField.GetPlayer();
    player.GainWeapon(power, "incinerator", "burn");
    battleField.GetPlayerCard().viewer.SpawnVfx("SparkleYellow", 0, 0);
    SoundManager.instance.PlaySingle("sfx/sparkle");
  }

  public override void TriggerSound() {
    SoundManager.instance.PlaySingle("sfx/plane");
  }
}
