/*
 * Plays UI tweens on this RectTransform: a bounce that scales up and back, a rotation to an angle,
 * and a slide in from the left, a pause and out to the right. The scale and position captured in
 * Awake are the rest state. Each tween advances progress by frame time over duration and snaps to
 * the target once it is within 0.1 units (a squared distance of 0.01).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RectTransformAnimator : MonoBehaviour
{
    public float maxScaleMultiplier;
    public float animationTimeBounce;
    public float animationTimeRotate;
    public float animationTimeMove;
    public float animationTimeBreak;

    RectTransform rectTransform;
    Vector3 initialScale;
    Vector3 initialPosition;

    private void Awake()
    {
        initialScale = transform.localScale;
        initialPosition = transform.localPosition;
        rectTransform = GetComponent<RectTransform>();
    }

    public void Bounce()
    {
        var targetScale = initialScale * maxScaleMultiplier;
        StartCoroutine(BounceRect(targetScale, animationTimeBounce));
    }

    public void Rotate(float targetAngle)
    {
        StartCoroutine(RotateRect(targetAngle, animationTimeRotate));
    }

    public void Slide()
    {
        StartCoroutine(SlideInAndOut());
    }

    public IEnumerator SlideInAndOut()
    {
        // Starts at an absolute x of minus the rect width and the initial y, with z set to 0.
        rectTransform.localPosition = new Vector3(rectTransform.rect.width * -1.0f, initialPosition.y);

        var outPosition = new Vector3(rectTransform.rect.width, initialPosition.y);

        // Each leg takes half the move time; for example, animationTimeMove 1 gives 0.5 s in, the
        // break, then 0.5 s out.
        yield return StartCoroutine(MoveRect(initialPosition, animationTimeMove / 2));
        yield return new WaitForSeconds(animationTimeBreak);
        yield return StartCoroutine(MoveRect(outPosition, animationTimeMove / 2));
    }

    public IEnumerator BounceAndWait()
    {
        var targetScale = initialScale * maxScaleMultiplier;
        yield return StartCoroutine(BounceRect(targetScale, animationTimeBounce));
    }

    private IEnumerator BounceRect(Vector3 maxScale, float animationTime)
    {
        // Up to the peak scale in half the time, then back to the initial scale, not to the scale
        // it had before the call.
        yield return StartCoroutine(ScaleRect(maxScale, animationTime / 2));
        yield return StartCoroutine(ScaleRect(initialScale, animationTime / 2));
    }

    private IEnumerator ScaleRect(Vector3 targetScale, float animationTime)
    {
        var startScale = rectTransform.localScale;
        var progress = 0.0f;

        // Slerp clamps progress at 1, so the target is reached and the loop ends after about
        // animationTime seconds. A zero duration gives infinite progress, which the clamp turns
        // into a single step.
        while ((rectTransform.localScale - targetScale).sqrMagnitude > 0.01)
        {
            progress += Time.deltaTime * (1.0f / animationTime);
            rectTransform.localScale = Vector3.Slerp(startScale, targetScale, progress);
            yield return null;
        }

        rectTransform.localScale = targetScale;
        yield return null;
    }

    private IEnumerator MoveRect(Vector3 targetPosition, float animationTime)
    {
        var startPosition = rectTransform.localPosition;
        var progress = 0.0f;

        while ((rectTransform.localPosition - targetPosition).sqrMagnitude > 0.01)
        {
            progress += Time.deltaTime * (1.0f / animationTime);
            rectTransform.localPosition = Vector3.Lerp(startPosition, targetPosition, progress);
            yield return null;
        }

        rectTransform.localPosition = targetPosition;
        yield return null;
    }

    private IEnumerator RotateRect(float targetAngle, float animationTime)
    {
        var angles = rectTransform.eulerAngles;
        var startAngle = Mathf.Round(angles.z);
        var currentAngle = startAngle;
        var targetRotation = new Vector3(0.0f, 0.0f, targetAngle);
        var progress = 0.0f;
        var rotations = 0;

        // Caps the loop at just over 20 frames, then logs an error and snaps to the target angle.
        while ((rectTransform.eulerAngles - targetRotation).sqrMagnitude > 0.01)
        {
            progress += Time.deltaTime * (1.0f / animationTime);
            // Lerping from the already moved angle with growing progress takes a larger share of
            // the remaining gap each frame. For example, from 0 to 90 with steps of 0.1, the first
            // step gives 9 and the next gives 9 plus 0.2 of 81, which is 25.2.
            currentAngle = Mathf.LerpAngle(currentAngle, targetAngle, progress);
            rectTransform.eulerAngles = new Vector3(0.0f, 0.0f, currentAngle);

            if (rotations > 20)
            {
                Debug.LogError("More than 20 rotations, exciting.");
                break;
            }

            yield return null;
            rotations++;
        }

        rectTransform.eulerAngles = targetRotation;
        yield return null;
    }
}
