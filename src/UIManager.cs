/*
 * Switches UI screens and popups by object name through their CanvasGroups, making the match
 * visible, interactive and raycast-blocking. ShowScreen hides every other screen by default, while
 * ShowPopup shows a popup and hides nothing. A name that matches nothing logs an error.
 */
using UnityEngine;

public class UIManager : MonoBehaviour {
  public GameObject[] screens;
  public string initialScreen;
  public GameObject[] popups;

  void Start()
  {
    // An empty initialScreen shows no screen at start.
    if (initialScreen != string.Empty) {
      ShowScreen (initialScreen);
    }
  }

  public void ShowScreen(string name){
    ShowScreen(name, true);
  }

  public void ShowScreen(string name, bool hideOtherScreens = true){
    var found = false;
    foreach(var o in screens){
      var group = o.GetComponent<CanvasGroup>();
      // Each screen with a matching name is shown, so duplicate names are all shown together.
      if(o.name == name){
        group.alpha = 1f;
        group.interactable = true;
        group.blocksRaycasts = true;
        found = true;
      } else if (hideOtherScreens){
        group.alpha = 0f;
        group.interactable = false;
        group.blocksRaycasts = false;
      }
    }

    if(! found){
      Debug.LogError("Screen not found: " + name);
    }
  }

  public void ShowPopup(string name){
    var found = false;
    foreach(var o in popups){
      var group = o.GetComponent<CanvasGroup>();
      if(o.name == name){
        group.alpha = 1f;
        group.interactable = true;
        group.blocksRaycasts = true;
        found = true;
      }
    }

    if(! found){
      Debug.LogError("Popup not found: " + name);
    }
  }
}
