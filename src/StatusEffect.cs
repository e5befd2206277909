/*
 * Sets this object's Image to the sprite at a Resources path, and throws an exception naming the
 * path when no sprite loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusEffect : MonoBehaviour {
  public void LoadSprite(string spritePath) {
    Sprite iconSprite = Resources.Load(spritePath, typeof(Sprite)) as Sprite;
    if (iconSprite == null) {
      throw new UnityException("Sprite not found: " + spritePath);
    }
    GetComponent<Image>().sprite = iconSprite;
  }
}
