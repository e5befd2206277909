/*
 * Status-effect card behaviour that adds its icon to the card on Start. From its second turn
 * onward, it costs the card 1 HP per turn with a fire effect.
 */
using UnityEngine;

public class burning : CardBehavior {

  public string statusEffectIconPath = "Sprites/StatusEffectIcons/burning";

  public override void Awake() {
    isStatusEffect = true;
    base.Awake();
  }

  void Start() {
    cardController.viewer.AddStatusEffect(statusEffectIconPath);
  }

  public override void OnTurn()
  {
    if (firstTurn)
    {
      firstTurn = false;
      return;
    }

    cardController.viewer.SpawnVfx("TorchFireRed", 0, 0);
    SoundManager.instance.PlaySingle("sfx/burning");
    cardController.LoseHp(1);
  }
}
