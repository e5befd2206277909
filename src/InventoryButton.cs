/*
 * On start, counts new items and upgrades, raises an event for each kind that has any, and shows
 * their sum on the badge. A click while enabled sends OnOpenInventory, marks items as seen, sets
 * the badge to zero and opens the inventory panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryButton : MonoBehaviour
{
    public GameObject inventoryPanel;
    public bool enabled;

    void Start()
    {
        var newItems = GetComponent<EquipmentUpgradeNotifier>().CheckForNewItems(string.Empty);
        var newUpgrades = GetComponent<EquipmentUpgradeNotifier>().CheckForNewUpgrades(string.Empty);

        // A missing EventManager object would throw here, but only when that count is above zero.
        if (newItems > 0)
            GameObject.Find("EventManager").GetComponent<EventManager>().SendEvent("OnNewItemAvailable");

        if (newUpgrades > 0)
            GameObject.Find("EventManager").GetComponent<EventManager>().SendEvent("OnNewUpgradeAvailable");

        GetComponentInChildren<NotificationBadge>().SetBadgeAmount(newItems + newUpgrades);
    }

    public void OnClick()
    {
        if (!enabled)
            return;

        GameObject.Find("EventManager").GetComponent<EventManager>().SendEvent("OnOpenInventory");
        GetComponent<EquipmentUpgradeNotifier>().MarkItemsAsSeen(string.Empty);
        GetComponentInChildren<NotificationBadge>().SetBadgeAmount(0);
        GameObject.Find("UIManager").GetComponent<UIManager>().ShowScreen("InventoryPanel");
    }
}
