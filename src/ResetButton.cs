/*
 * Hidden reset: ten clicks wipe all PlayerPrefs and quit the app. Each click also schedules the
 * counter to drop back to zero two seconds later, so all ten clicks must fall within two seconds
 * of the first.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour {

	private int clickCount = 0;

  public void OnClick() {
    clickCount ++;
    Debug.Log( clickCount);
    if (clickCount == 10)
    {
        GameReset();
    }
    Invoke("ClickCountReset", 2);
  }

  private void GameReset()
  {
      Debug.Log( "Resetting player prefs, please restart play mode.");
      PlayerPrefs.DeleteAll();
      Application.Quit();
  }

  private void ClickCountReset()
  {
      clickCount = 0;
  }

}
