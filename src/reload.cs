/*
 * Ability that reloads the player's current weapon by the power, with a sparkle effect and sound;
 * nothing happens if the player holds no weapon.
 */
using UnityEngine;

public class reload : AbilityBehavior {

  public override void Trigger(int power) {
    Player player = battleField.GetPlayer();
    if (player.weapon)
    {
      player.weapon.Reload(power);
      battleField.GetPlayerCard().viewer.SpawnVfx("SparkleBlue", 0, 0);
      SoundManager.instance.PlaySingle("sfx/sparkle");
    }
  }

  public override void TriggerSound() {
    SoundManager.instance.PlaySingle("sfx/plane");
  }
}
