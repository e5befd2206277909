/*
 * Bounces a Text's font size up to maxFontSize and back to its Awake-time size, with each half
 * lerped over half of animationTime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TextScaler : MonoBehaviour {

  public int maxFontSize;
  public float animationTime;

  private int initialFontSize;
  private Text textField;
    
  void Awake () {
    textField = this.GetComponent<Text>();
    initialFontSize = textField.fontSize;
  }

  public void BounceText() {
    StartCoroutine(BounceText(maxFontSize, animationTime));
  }

  IEnumerator BounceText(int maxFontSize, float animationTime) {
    yield return StartCoroutine(ScaleText(maxFontSize, animationTime / 2f));
    yield return StartCoroutine(ScaleText(initialFontSize, animationTime / 2f));
  }

  IEnumerator ScaleText(int targetFontSize, float animationTime) {
    int startFontSize = textField.fontSize;
    float progress = 0f;

    while (textField.fontSize != targetFontSize) {
      progress += Time.deltaTime * (1f / animationTime);

      // Mathf.Lerp clamps progress at 1, so the size lands exactly on the target and the loop
      // ends. The int cast only truncates the sizes in between, for example 20 to 30 at progress
      // 0.55 gives 25.
      textField.fontSize = (int)Mathf.Lerp(startFontSize, targetFontSize, progress);
      yield return null;
    }

    yield return null;
  }
}
