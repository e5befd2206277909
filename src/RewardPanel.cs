/*
 * Runs the crate reward screen. ShowCrate signals GameState and stores the crate id. OpenCrate
 * then rolls one item for each distinct slot in that crate's config rows, adds the item to the
 * player's inventory and shows it in a panel. Each item is picked by weight, and its amount is
 * drawn between the row's minimum and maximum, inclusive. Pressing any shown panel loads the home
 * scene behind a loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class RewardPanel : MonoBehaviour {

  public GameObject crateDisplay;
  public GameObject rewardsPanel;
  public GameObject itemPanelTemplate;

  private string crateId;
  private bool collected = false;
  private JSONConfigLoader cratesConfig;

  private void Awake() {
    cratesConfig = gameObject.AddComponent<JSONConfigLoader>();
    cratesConfig.loadConfig("crates");
  }

  public void ShowCrate(string crateId) {
    GameObject.Find("GameState").GetComponent<GameState>().SendSignal("OnShowCrate");
    this.crateId = crateId;
  }

  public void OpenCrateTrigger() {
    // The collected flag lets a crate open only once, so repeated taps grant rewards a single
    // time.
    if (collected) {
      return;
    }
    collected = true;
    StartCoroutine(OpenCrate());
  }

  public IEnumerator OpenCrate() {
    GameObject.Find("GameState").GetComponent<GameState>().SendSignal("OnOpenCrate");
    rewardsPanel.SetActive(true);
    // Each distinct slot value among this crate's rows yields one reward; the rows sharing that
    // slot are its candidates, read below as parallel arrays by index.
    int[] rewardSlots = cratesConfig.GetUniqueIntsFromColumn("slot", "id", crateId);
    Inventory playerInventory = GameObject.Find("BattleField").GetComponent<BattleField>().GetPlayerCard().gameObject.GetComponentInChildren<Player>().inventory;
    foreach (int rewardSlot in rewardSlots) {
      int[] weights = cratesConfig.GetIntsByField(crateId, "weight", "slot", rewardSlot.ToString());
      string[] items = cratesConfig.GetStringsByField(crateId, "item", "slot", rewardSlot.ToString());
      int[] minAmounts = cratesConfig.GetIntsByField(crateId, "minAmount", "slot", rewardSlot.ToString());
      int[] maxAmounts = cratesConfig.GetIntsByField(crateId, "maxAmount", "slot", rewardSlot.ToString());
      int itemIndex = GetRandomWeightedIndex(weights);
      string finalItemId = items[itemIndex];
      int finalItemAmount = GetRandomValue(minAmounts[itemIndex], maxAmounts[itemIndex]);
      playerInventory.AddItem(finalItemId, finalItemAmount);
      GameObject itemPanel = Instantiate(itemPanelTemplate, rewardsPanel.transform);
      ItemPanelIndependent itemPanelIndependent = itemPanel.GetComponent<ItemPanelIndependent>();
      itemPanelIndependent.ShowItem(finalItemId, finalItemAmount);
      EventTrigger panelTrigger = itemPanel.GetComponent<EventTrigger>();
      EventTrigger.Entry pointerDownTrigger = new EventTrigger.Entry();
      pointerDownTrigger.eventID = EventTriggerType.PointerDown;
      // Each reward panel gets a pointer-down entry that closes the screen, so touching any one
      // panel leaves for home.
      pointerDownTrigger.callback.AddListener((data) => { CloseRewardPanel((PointerEventData)data); });
      panelTrigger.triggers.Add(pointerDownTrigger);
    }
    yield return null;
  }

  /// <summary>
  /// Builds running-total boundaries and returns the index of the first boundary above a random
  /// draw. For example, weights 3, 1, 6 give boundaries 3, 4, 10: a draw of 3 returns index 1, and
  /// a draw of 7 returns index 2.
  /// </summary>
  private int GetRandomWeightedIndex(int[] weights) {
    List<int> weightBoundaries = new List<int>();
    int previous = 0;
    foreach (int weight in weights) {
      weightBoundaries.Add(weight + previous);
      previous += weight;
    }
    // The int overload excludes the upper bound, so for a positive total the draw runs from 0 to
    // total - 1 and the chosen index stays inside the array.
    float weightIndex = Random.Range(0, previous);
    int index = 0;
    foreach (int boundary in weightBoundaries) {
      if (weightIndex < boundary) {
        break;
      }
      index += 1;
    }
    return index;
  }

  private int GetRandomValue(int min, int max) {
    // The max + 1 makes max reachable, because int Random.Range excludes its upper bound; min 2
    // and max 4 give 2, 3 or 4.
    return Random.Range(min, max + 1);
  }

  /// <summary>
  /// Both overloads show the loading screen and then load the home scene; this one takes the event
  /// data passed by the panel listener.
  /// </summary>
  public void CloseRewardPanel(PointerEventData data = null)
  {
    GameObject.Find("UIManager").GetComponent<UIManager>().ShowScreen("LoadingScreen", false);
    SceneManager.LoadScene("home");
  }

  public void CloseRewardPanel()
  {
    GameObject.Find("UIManager").GetComponent<UIManager>().ShowScreen("LoadingScreen", false);
    SceneManager.LoadScene("home");
  }
}
