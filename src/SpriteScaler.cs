/*
 * Bounces an object by scaling it up to its Awake-time scale times maxScaleMultiplier and then
 * back again, with each half taking about half of animationTime. BounceSprite starts the bounce
 * and returns at once. A caller can yield on BounceSpriteAndWait to wait until the bounce is done.
 */
using UnityEngine;
using System.Collections;

public class SpriteScaler : MonoBehaviour {

  public float maxScaleMultiplier;
  public float animationTime;

  private Vector3 initialScale;
    
  void Awake () {
    initialScale = gameObject.transform.localScale;
  }

  public void BounceSprite() {
    var maxScale = initialScale * maxScaleMultiplier;
    StartCoroutine(BounceSprite(maxScale, animationTime));
  }

  public IEnumerator BounceSpriteAndWait() {
    Vector3 targetScale = initialScale * maxScaleMultiplier;
    yield return StartCoroutine(BounceSprite(targetScale, animationTime));
  }

  IEnumerator BounceSprite(Vector3 maxScale, float animationTime) {
    yield return StartCoroutine(ScaleSprite(maxScale, animationTime / 2f));
    yield return StartCoroutine(ScaleSprite(initialScale, animationTime / 2f));
  }

  IEnumerator ScaleSprite(Vector3 targetScale, float animationTime) {
    var startScale = gameObject.transform.localScale;
    float progress = 0f;
    // The loop stops once the scale is within 0.1 of the target (squared distance 0.01), and the
    // scale is then set to the target exactly. Vector3.Slerp clamps progress at 1, so the loop
    // cannot run past the target.
    while ((gameObject.transform.localScale - targetScale).sqrMagnitude > 0.01) {
      progress += Time.deltaTime * (1f / animationTime);
      gameObject.transform.localScale = Vector3.Slerp(startScale, targetScale, progress);
      yield return null;
    }
    gameObject.transform.localScale = targetScale;
    yield return null;
  }
}
