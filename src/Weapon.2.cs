/*
 * Holds a weapon card's remaining value, shown on a child "Value" label, and spends it against
 * enemies. UseWeapon bounces the sprite, plays the weapon's sound and deals at most the current
 * value, then lowers the value by the damage dealt. SetValue destroys the weapon's object once the
 * value is zero or less. Reload adds ammo up to valueCap.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Weapon : MonoBehaviour {

  private Text valueLabel;
  private int value;
  private TextScaler valueLabelTextScaler;
  private SpriteScaler weaponSpriteScaler;
  public int valueCap = 20;

  public bool burn = false;
  public bool gemify = false;
  public string id;

  private JSONConfigLoader cardsConfig;

  void Awake () {
    // Expects a child named "Value" with Text and TextScaler components, and a child named
    // "WeaponSprite" with a SpriteScaler.
    valueLabel = gameObject.transform.Find("Value").GetComponent<Text>();
    valueLabelTextScaler = gameObject.transform.Find("Value").GetComponent<TextScaler>();
    weaponSpriteScaler = gameObject.transform.Find("WeaponSprite").GetComponent<SpriteScaler>();

    cardsConfig = gameObject.AddComponent<JSONConfigLoader> ();
    cardsConfig.loadConfig ("cards");
  }
    
    public int GetValue () {
    return value;
  }

  public void SetWeaponImage(string id) {
    // Loads the small sprite for the card's asset. For example, asset "sword" loads
    // Sprites/CardImages/sword_small, and a missing sprite throws.
    string imageId = cardsConfig.GetString("asset", new Dictionary<string, string> {{"id", id}});
    string spritePath = "Sprites/CardImages/" + imageId + "_small";
    var sprite = Resources.Load (spritePath, typeof(Sprite)) as Sprite;
    if (sprite == null)
    {
      throw new UnityException ("Sprite not found: " + spritePath);
    }
    gameObject.transform.Find ("WeaponSprite").GetComponent<Image> ().sprite = sprite;
  }

  public void SetValue(int value, bool animate = true) {
    this.value = value;

    // Zero or less destroys the object, and any other value updates the label and always bounces
    // it.
    if (this.value <= 0) {
      GameObject.Destroy(gameObject);
    } else {
      valueLabel.text = value.ToString();
      valueLabelTextScaler.BounceText();
    }
  }

  public int UseWeapon(int enemyHp) {
    int damageDone = 0;
    weaponSpriteScaler.BounceSprite ();

    SoundManager.instance.PlaySingle ("sfx/weapon/" + id);

    // For example, value 7 against an enemy with 10 deals 7 and destroys the weapon, while against
    // 4 it deals 4 and leaves 3.
    if (enemyHp >= this.value) {
      damageDone = this.value;
      SetValue (0, animate: true);
      return damageDone;
    }

    damageDone = enemyHp;
    SetValue (this.value - damageDone, animate: true);
    return damageDone;
  }

  public void Reload(int ammo) {
    // For example, value 15 with ammo 8 and cap 20 gives 20.
    SetValue(Mathf.Min(value + ammo, valueCap), animate: true);
  }
}
