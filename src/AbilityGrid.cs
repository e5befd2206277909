/*
 * Builds one BattleAbility slot per owned ability. It loads the saved inventory into a new
 * Inventory component, then instantiates the Ability prefab under this transform once for each
 * ability item and loads it by id.
 */
using UnityEngine;

public class AbilityGrid : MonoBehaviour {

  private Inventory inventory;

  // Use this for initialization
  void Start () {
    BattleAbility abilityPrefab = Resources.Load("Prefabs/Ability", typeof(BattleAbility)) as BattleAbility;
    inventory = gameObject.AddComponent<Inventory>();
    inventory.LoadInventory();
    Item[] abilities = inventory.GetItems("Ability", true, false);
    foreach (Item ability in abilities) {
      BattleAbility battleAbility = Instantiate(abilityPrefab, transform);
      battleAbility.LoadAbility(ability.id);
    }
  }
}
