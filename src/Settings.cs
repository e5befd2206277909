/*
 * Keeps the music and sound-effect on/off flags in static fields, loads them from PlayerPrefs at
 * start with on as the default, and shows each as an On or Off button label. Toggling a flag
 * updates the labels, stores the new preference, and, for music, updates the volume of the "Music"
 * object if one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
  public static bool music;
  public static bool sfx;
  public GameObject musicButton;
  public GameObject sfxButton;

  void Start()
  {
    LoadFromPlayerPrefs();
    UpdateButtons();
    UpdateMusic();
  }

  void UpdateButtons()
  {
    if (musicButton) {
      var txt = musicButton.GetComponentInChildren<Text>();
      if (txt) txt.text = music ? "On" : "Off"; else
        Debug.LogError("No Text component found on settings button for music.");
    }
    if (sfxButton) {
      var txt = sfxButton.GetComponentInChildren<Text>();
      if (txt) txt.text = sfx ? "On" : "Off"; else
        Debug.LogError("No Text component found on settings button for music.");
    }
  }

  void LoadFromPlayerPrefs()
  {
    // Sound settings
    int playerMusicPref = PlayerPrefs.GetInt("music", 1);
    // Any stored value other than 1 counts as off.
    music = playerMusicPref == 1;
    int playerSfxPref = PlayerPrefs.GetInt("sfx", 1);
    sfx = playerSfxPref == 1;
  }

  void UpdateMusic()
  {
    var audioObj = GameObject.Find("Music");
    if (audioObj)
    {
      // Turning music off sets the volume to 0 rather than stopping the source, and turning it on
      // sets it back to 0.4.
      audioObj.GetComponentInChildren<AudioSource>().volume = (music) ? 0.4f : 0f;
    }
  }

  public void ToggleMusic()
  {
    Debug.Log("ToggleMusic");
    music = !music;
    UpdateMusic();
    UpdateButtons();
    PlayerPrefs.SetInt("music", music ? 1 : 0);
  }

  public void ToggleSFX()
  {
    Debug.Log("ToggleSFX");
    sfx = !sfx;
    UpdateButtons();
    PlayerPrefs.SetInt("sfx", sfx ? 1 : 0);
  }

  public void ShowLeaderBoard()
  {
    PlayGamesScript.ShowLeaderBoardUI();
  }
}
