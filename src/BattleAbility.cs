/*
 * Runs one ability slot in battle. LoadAbility reads the item's icon, name and starting cooldown
 * and instantiates the ability's behavior prefab. The resource-collect callbacks count the
 * cooldown down, and CheckTrigger fires the ability once the countdown is zero or below. Firing
 * plays a bounce animation wrapped in GameState StartAnimation/StopAnimation calls, shows the
 * skill overlay, triggers the behavior with the item's power and then adds the cooldown back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class BattleAbility : MonoBehaviour {

  private Sprite abilityIcon;
  private Image abilityIconImage;
  private Text countdownText;
  private Item item;
  private int currentCountdown = 0;
  string abilityName;
  public Color textColorCountdown = Color.white;
  public Color textColorWarningCountdown = Color.red;
  public int warningCountdownThreshold = 2;
  private AbilityBehavior behavior;

  void Awake() {
    countdownText = GetComponentInChildren<Text>();
    abilityIconImage = transform.Find("AbilityIcon").GetComponent<Image>();
    item = gameObject.AddComponent<Item>();
  }

  public void LoadAbility(string id) {
    // With an empty id the slot stays unloaded and behavior stays null.
    if (id == string.Empty) {
      Debug.Log("Ability id is empty.");
      return;
    }
    item.LoadItem(id);
    abilityIcon = Resources.Load(item.iconPath, typeof(Sprite)) as Sprite;
    abilityIconImage.sprite = abilityIcon;
    abilityName = item.name;
    currentCountdown = (int)item.GetStatValue("cooldown");
    AbilityBehavior behaviorPrefab = Resources.Load("AbilityBehaviors/" + id, typeof(AbilityBehavior)) as AbilityBehavior;
    // Instantiate fails when no behavior prefab exists at AbilityBehaviors/<id>; the failure is
    // rethrown with the ability id in the message.
    try {
      behavior = Instantiate(behaviorPrefab, transform);
    }
    catch {
      throw new UnityException("Could not dynamically load ability behavior for ability " + id);
    }
    UpdateUI();
  }

  public void UpdateUI() {
    // The countdown can go negative when resources overshoot it, but it is displayed as 0.
    int displayCountdown = Mathf.Max(currentCountdown, 0);
    countdownText.text = displayCountdown.ToString();
    // With the default threshold of 2, a countdown of 3 or more uses the normal colour, and 2 or
    // less uses the warning colour.
    if (currentCountdown > warningCountdownThreshold) {
      countdownText.color = textColorCountdown;
    }
    else {
      countdownText.color = textColorWarningCountdown;
    }
  }

  public IEnumerator PlayTriggerAnimation() {
    behavior.TriggerSound();
    GameObject.Find("GameState").GetComponent<GameState>().StartAnimation();
    yield return StartCoroutine(GetComponent<RectTransformAnimator>().BounceAndWait());
    GameObject.Find("GameState").GetComponent<GameState>().StopAnimation();
    yield return null;
  }

  public IEnumerator CheckTrigger() {
    if (currentCountdown <= 0) {
      yield return StartCoroutine(PlayTriggerAnimation());
      GameObject skillOverlay = GameObject.Find("SkillOverlay");
      if (skillOverlay) {
        yield return skillOverlay.GetComponent<SkillOverlay>().ShowSkillOverlay(abilityName);
      }
      else {
          Debug.LogWarning("No Skill Overlay found to display skill name!");
      }
      behavior.Trigger((int)item.GetStatValue("power"));
      // The cooldown is added rather than reset, so any overshoot carries over: at -2 with a
      // cooldown of 5, the next countdown is 3.
      currentCountdown += (int)item.GetStatValue("cooldown");
      UpdateUI();
    }
    yield return null;
  }

  private void ReduceCooldown(int amount) {
    currentCountdown -= amount;
    UpdateUI();
  }

  /// <summary>
  /// Collecting resource 1 lowers the countdown by 1; collecting resource 2 lowers it by 3.
  /// </summary>
  public void OnResource1Collect() {
    ReduceCooldown(1);
  }

  public void OnResource2Collect() {
    ReduceCooldown(3);
  }
}
