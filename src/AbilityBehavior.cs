/*
 * Base class for ability effects: Awake caches the scene's BattleField component so that
 * subclasses' Trigger and TriggerSound overrides can act on it.
 */
using UnityEngine;

public class AbilityBehavior : MonoBehaviour {

  protected BattleField battleField;

  void Awake() {
    battleField = GameObject.Find("BattleField").GetComponent<BattleField>();
  }

  public virtual void Trigger(int power) {
    Debug.Log("Ability Triggered");
  }

  public virtual void TriggerSound() {
  }
}
