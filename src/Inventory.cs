using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Item amounts are saved under "item_" + id. An item is new while it is owned and has no
/// "seen_" + id key (EquipmentUpgradeNotifier writes it).
/// </summary>
public class Inventory : MonoBehaviour {
  private List<Item> items = new List<Item>();

  public void LoadInventory() {
    JSONConfigLoader itemsConfig = gameObject.AddComponent<JSONConfigLoader>();
    itemsConfig.loadConfig("items");
    foreach (string id in itemsConfig.GetStringsFromColumn("id", true).Distinct()) {
      Item item = gameObject.AddComponent<Item>();
      item.LoadItem(id);
      items.Add(item);
    }
  }

  public void AddItem(string id, int amount) {
    PlayerPrefs.SetInt("item_" + id, GetAmount(id) + amount);
  }

  public int GetAmount(string id) {
    return PlayerPrefs.GetInt("item_" + id, 0);
  }

  /// <summary>
  /// type "" means every type; owned keeps items with an amount above 0.
  /// </summary>
  public Item[] GetItems(string type, bool owned, bool onlyNew) {
    return items.Where(item => (type == "" || item.type == type)
      && (!owned || GetAmount(item.id) > 0)
      && (!onlyNew || GetAmount(item.id) > 0 && !PlayerPrefs.HasKey("seen_" + item.id))).ToArray();
  }
}
