using UnityEngine;

/// <summary>
/// One row of the items config. An ability's stats come from its abilityUpgrades row at the level
/// saved under "alvl" + id (level 1 when none is saved).
/// </summary>
public class Item : MonoBehaviour {
  public string id;
  // Hides Object.name, so the display name does not rename the GameObject.
  public new string name;
  public string type;
  public string iconPath;
  private JSONConfigLoader upgradesConfig;

  public void LoadItem(string id) {
    JSONConfigLoader itemsConfig = gameObject.AddComponent<JSONConfigLoader>();
    itemsConfig.loadConfig("items");
    this.id = id;
    name = itemsConfig.getString(id, "name");
    type = itemsConfig.getString(id, "type");
    iconPath = itemsConfig.getString(id, "iconPath");
  }

  public float GetStatValue(string stat) {
    if (upgradesConfig == null) {
      upgradesConfig = gameObject.AddComponent<JSONConfigLoader>();
      upgradesConfig.loadConfig("abilityUpgrades");
    }
    string level = PlayerPrefs.GetInt("alvl" + id, 1).ToString();
    return upgradesConfig.getIntByFields(id, "level", level, stat);
  }
}
