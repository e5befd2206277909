/*
 * Shows an item by id: each call adds a new Item component that loads it, then fills the icon,
 * name and "x"-amount texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPanelIndependent : MonoBehaviour {
  public Image icon;
  public Text nameText;
  public Text amountText;

  public void ShowItem(string itemId, int amount) {
    Item item = gameObject.AddComponent<Item>();
    item.LoadItem(itemId);
    icon.sprite = Resources.Load(item.iconPath, typeof(Sprite)) as Sprite;
    nameText.text = item.name;
    amountText.text = "x" + amount;
  }
}
