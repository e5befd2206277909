/*
 * Blinks the Image on this object for a set time: each flash first stops any running one, then a
 * coroutine toggles the image every flashInterval and hides it at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stays active and blinks its Image, which is hidden while it does not flash.
/// </summary>
public class FlashingPanel : MonoBehaviour
{
    public float flashInterval = 0.1f;
    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
        image.enabled = false;
    }

    public void FlashForSeconds(float seconds)
    {
        StopFlashing();
        StartCoroutine(Flash(seconds));
    }

    public void StopFlashing()
    {
        StopAllCoroutines();
        image.enabled = false;
    }

    private IEnumerator Flash(float seconds)
    {
        // Time is counted in flashInterval steps rather than measured, so 1 s at 0.1 gives about
        // ten toggles.
        for (var time = 0f; time < seconds; time += flashInterval)
        {
            image.enabled = !image.enabled;
            yield return new WaitForSeconds(flashInterval);
        }
        image.enabled = false;
    }
}
