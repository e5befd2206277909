using System.Linq;
using UnityEngine;

/// <summary>
/// Marking an item seen stores its amount under "seen_" + id. New items are owned ones never seen;
/// new upgrades are seen ones whose amount has grown since. type "" means every type.
/// </summary>
public class EquipmentUpgradeNotifier : MonoBehaviour
{
    private Inventory inventory;

    private void Awake()
    {
        inventory = gameObject.AddComponent<Inventory>();
        inventory.LoadInventory();
    }

    public int CheckForNewItems(string type)
    {
        return inventory.GetItems(type, true, true).Length;
    }

    public int CheckForNewUpgrades(string type)
    {
        return inventory.GetItems(type, true, false).Count(item =>
            PlayerPrefs.HasKey("seen_" + item.id) && inventory.GetAmount(item.id) > PlayerPrefs.GetInt("seen_" + item.id));
    }

    public void MarkItemsAsSeen(string type)
    {
        foreach (var item in inventory.GetItems(type, true, false))
            PlayerPrefs.SetInt("seen_" + item.id, inventory.GetAmount(item.id));
    }
}
