/*
 * Shows a dark background and a skill-name label, waits for the label's slide-in-and-out animation
 * to finish, then hides both.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SkillOverlay : MonoBehaviour
{
    public GameObject backgroundPanel;
    public GameObject skillnameText;

    public IEnumerator ShowSkillOverlay(string skillname)
    {
        // Show overlay
        backgroundPanel.SetActive(true);
        skillnameText.SetActive(true);
        skillnameText.GetComponentInChildren<Text>().text = skillname;
        // A caller that yields on ShowSkillOverlay resumes only after both objects are hidden
        // again.
        yield return skillnameText.GetComponent<RectTransformAnimator>().SlideInAndOut();
        backgroundPanel.SetActive(false);
        skillnameText.SetActive(false);
    }
}
