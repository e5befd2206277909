/*
 * Runs the end-of-battle panel used both for game over and for mission complete. Showing the panel
 * prints the quartz score. When the reward flag is set and PlayerPrefs holds a reward id other
 * than "none", it shows the reward image; otherwise it shows the high score list, if one is
 * assigned. Hiding the panel then either jiggles the chest and opens the reward crate, or loads
 * the home scene behind a loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverPanel : MonoBehaviour
{
    public GameObject panel;
    public bool reward;
    public string rewardId;
    public Text quartzCounterText;
    public Image rewardImage;
    public HighScoreList highScore;

    public void ShowGameOverScreen(int score)
    {
        panel.SetActive(true);
        quartzCounterText.text = score.ToString() + " Quartz collected";

        rewardId = PlayerPrefs.GetString("currentReward", "none");
        if (reward && rewardId != "none")
        {
            rewardImage.gameObject.SetActive(true);
        }
        else
        {
            rewardImage.gameObject.SetActive(false);
            if (highScore)
                highScore.ShowHighScores();
        }
    }

    public void HideGameOverScreen()
    {
        rewardId = PlayerPrefs.GetString("currentReward", "none");
        if (reward && rewardId != "none")
        {
            StartCoroutine(OpenChest());
        }
        else
        {
            GameObject.Find("UIManager").GetComponent<UIManager>().ShowScreen("LoadingScreen");
            SceneManager.LoadScene("home");            
        }

    }

    private IEnumerator OpenChest()
    {
        Animator imageAnimator = rewardImage.GetComponent<Animator>();

        imageAnimator.SetTrigger("Jiggle");
        SoundManager.instance.PlaySingle("sfx/shakechest");

        // The state is checked only after a yield, then once per frame while it is still
        // ChestJiggle; the crate opens after that.
        AnimatorStateInfo imageState;
        do
        {
            yield return null;
            imageState = imageAnimator.GetCurrentAnimatorStateInfo(0);
        }
        while (imageState.IsName("ChestJiggle"));

        Debug.Log("Jiggle Done");

        GetComponentInChildren<RewardPanel>().ShowCrate(rewardId);

        GetComponentInChildren<RewardPanel>().OpenCrateTrigger();
    }
}
