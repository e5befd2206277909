using UnityEngine;
using UnityEngine.UI;

public class DialogPanel : MonoBehaviour {
  public Text titleText;
  public Text dialogText;
  public Image image;

  /// <summary>
  /// An empty asset leaves the image as it is; otherwise it is a Resources path of a sprite.
  /// </summary>
  public void ShowDialog(string asset, string title, string text) {
    titleText.text = title;
    dialogText.text = text;
    if (asset != string.Empty) {
      image.sprite = Resources.Load(asset, typeof(Sprite)) as Sprite;
    }
  }
}
