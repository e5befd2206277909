/*
 * Fills an ability detail panel. Awake loads the abilities and abilityUpgrades configs and finds
 * the child text and icon widgets, which must happen before any call to LoadAbility(id).
 * LoadAbility(id) then shows that ability's icon, name and description, plus the power and
 * cooldown for the player's saved level of it.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityInfoPanel : MonoBehaviour {
  private Sprite abilityIcon;
  private Image abilityIconImage;
  private Text abilityName;
  private Text abilityDescription;
  private Text abilityPower;
  private Text abilityCountdown;
  private string abilityIconsPath = "Sprites/AbilityIcons/";
  private int level;
  private JSONConfigLoader abilitiesConfig;
  private JSONConfigLoader abilityUpgradesConfig;

  void Awake() {
    abilitiesConfig = gameObject.AddComponent<JSONConfigLoader>();
    abilitiesConfig.loadConfig("abilities");
    abilityUpgradesConfig = gameObject.AddComponent<JSONConfigLoader>();
    abilityUpgradesConfig.loadConfig("abilityUpgrades");
    abilityName = transform.Find("AbilityName").GetComponentInChildren<Text>();
    abilityDescription = transform.Find("AbilityDescription").GetComponentInChildren<Text>();
    abilityPower = transform.Find("AbilityPower").GetComponentInChildren<Text>();
    abilityCountdown = transform.Find("AbilityCountdown").GetComponentInChildren<Text>();
    abilityIconImage = transform.Find("AbilityIcon").GetComponent<Image>();
  }

  public void LoadAbility(string id) {
    abilityIcon = Resources.Load(abilityIconsPath + id, typeof(Sprite)) as Sprite;
    abilityIconImage.sprite = abilityIcon;
    // The saved level is stored under "alvl" followed by the id; when nothing is saved the level
    // is 1, so a fresh ability "x" reads key "alvlx" and gets level 1.
    level = PlayerPrefs.GetInt("alvl" + id, 1);
    string name = abilitiesConfig.getString(id, "name");
    string description = abilitiesConfig.getString(id, "description");
    abilityName.text = name;
    abilityDescription.text = description;
    // Power and cooldown come from the upgrades entry for this id whose "level" field equals the
    // level written as text; the cooldown value is shown with the label Countdown.
    int power =  abilityUpgradesConfig.getIntByFields(id, "level", level.ToString(), "power");
    int countdown = abilityUpgradesConfig.getIntByFields(id, "level", level.ToString(), "cooldown");
    abilityPower.text = "Power: " + power.ToString();
    abilityCountdown.text = "Countdown: " + countdown.ToString();
  }
}
