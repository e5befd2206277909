/*
 * Runs multi-step tutorials that are described in a JSON config, choosing the short or full config
 * by the A/B test flag. ShowTutorial starts a tutorial only when none is running. Each step reads
 * its type and content by tutorial id and step number, then shows a dialog panel, an image slide
 * or a pointer arrow. TapToContinue hides the panels, logs the step and moves the step number on.
 * It then shows the next step if the config lists it, or ends the tutorial and resets the state.
 * Taps are ignored for half a second after each ShowTutorial call.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;

public class Tutorial : MonoBehaviour
{
  // JSON resource
  private JSONConfigLoader tutorialConfig;
  /// <summary>
  /// Holds the name of the config now loaded, so LoadConfig adds a new loader only when the A/B
  /// choice gives a different name.
  /// </summary>
  private string configName;

  // Components
  public GameObject darkBackground;
  public GameObject dialogPanel1;
  public GameObject dialogPanel2;
  public GameObject tutorialArrow;
  public GameObject cardHighlight;
  public GameObject imageSlide1;

  public InputHandler inputHandler;

  // State variables
  public bool tapToContinueEnabled = false;
  /// <summary>
  /// Empty means no tutorial is running.
  /// </summary>
  string currentTutorialId = string.Empty;
  /// <summary>
  /// Counts from 1, is kept between ShowTutorial calls, and is reset only by EndTutorial.
  /// </summary>
  int stepNumber = 1;

  void Awake()
  {
    LoadConfig();
  }

  void LoadConfig()
  {
    // For example, a true shortTutorial gives "tutorialSteps_short" and a false one gives
    // "tutorialSteps".
    string fileName = "tutorialSteps" + (ABTest.Instance.shortTutorial ? "_short" : string.Empty);
    //Load Config ONLY if different
    if(fileName != configName){
      configName = fileName;
      tutorialConfig = gameObject.AddComponent<JSONConfigLoader>();
      tutorialConfig.loadConfig(configName);
      Debug.Log("Reloaded config.");
    }
  }

  public void ShowTutorial(string tutorialId)
  {
    // Taps are blocked and queued cards are cleared even when the request is refused below.
    BlockTaps();
    if(inputHandler)
      inputHandler.queuedCards.Clear();

    if (currentTutorialId != string.Empty)
    {
      Debug.Log("Trying to trigger a tutorial (" + tutorialId + ") while a tutorial (" + currentTutorialId + ") is already running.");
      return;
    }
    currentTutorialId = tutorialId;
    // The start event is sent only when beginning at step 1.
    if (stepNumber == 1)
      AnalyticsEvent.TutorialStart(tutorialId);
    ShowTutorialStep();
  }

  void BlockTaps()
  {
    tapToContinueEnabled = false;
    Invoke("UnblockTaps", 0.5f);
  }

  void UnblockTaps()
  {
    tapToContinueEnabled = true;
  }

  void ShowTutorialStep()
  {
    // Calling LoadConfig again here picks up an A/B flag that changed between steps.
    LoadConfig();

    // Each field below is looked up by the same pair, for example id "intro" and stepNumber "2".
    string stepType = tutorialConfig.GetString("stepType", new Dictionary<string, string>{
            {"id", currentTutorialId},
      {"stepNumber", stepNumber.ToString()}
    });

    string asset = tutorialConfig.GetString("asset", new Dictionary<string, string>{
            {"id", currentTutorialId},
      {"stepNumber", stepNumber.ToString()}
    });

    string title = tutorialConfig.GetString("title", new Dictionary<string, string>{
            {"id", currentTutorialId},
      {"stepNumber", stepNumber.ToString()}
    });

    string text = tutorialConfig.GetString("text", new Dictionary<string, string>{
            {"id", currentTutorialId},
      {"stepNumber", stepNumber.ToString()}
    });

    string gameObjectName = tutorialConfig.GetString("gameObjectName", new Dictionary<string, string>{
            {"id", currentTutorialId},
      {"stepNumber", stepNumber.ToString()}
    });

    int gameObjectIndex = tutorialConfig.GetInt("gameObjectIndex", new Dictionary<string, string>{
            {"id", currentTutorialId},
      {"stepNumber", stepNumber.ToString()}
    });

    int posX = tutorialConfig.GetInt("posX", new Dictionary<string, string>{
            {"id", currentTutorialId},
      {"stepNumber", stepNumber.ToString()}
    });

    int posY = tutorialConfig.GetInt("posY", new Dictionary<string, string>{
            {"id", currentTutorialId},
      {"stepNumber", stepNumber.ToString()}
    });

    // A step type that matches no case shows nothing, but the tutorial stays running until
    // TapToContinue or EndTutorial.
    switch (stepType)
    {
      case "dialogPanel1":
        darkBackground.SetActive(true);
        dialogPanel1.SetActive(true);
        dialogPanel1.GetComponent<DialogPanel>().ShowDialog(asset, title, text);
        break;
      case "dialogPanel2":
        darkBackground.SetActive(true);
        dialogPanel2.SetActive(true);
        dialogPanel2.GetComponent<DialogPanel>().ShowDialog(asset, title, text);
        break;
      case "imageSlide1":
        darkBackground.SetActive(true);
        imageSlide1.SetActive (true);
        imageSlide1.GetComponent<DialogPanel>().ShowDialog(asset, title, text);
        break;
      case "tutorialArrow":
        ShowTutorialArrow(gameObjectName, gameObjectIndex, posX, posY);
        break;
    }
  }

  /// <summary>
  /// Counting from 0, picks the object at position gameObjectIndex among those named
  /// gameObjectName, so index 1 is the second match. If the index passes the last match, it keeps
  /// the GameObject.Find result. It then attaches a new arrow to that object.
  /// </summary>
  void ShowTutorialArrow(string gameObjectName, int gameObjectIndex = 0, int posX = 0, int posY = -100)
  {
    GameObject highlightedObject = GameObject.Find(gameObjectName);

    int currentIndex = 0;
    foreach (GameObject go in GameObject.FindObjectsOfType<GameObject>())
    {
      if (go.name == gameObjectName)
      {
        if (currentIndex == gameObjectIndex)
        {
          highlightedObject = go;
          break;
        }
        ++currentIndex;
      }
    }

    // The arrow is a child of the target, so (posX, posY) is placed relative to it.
    GameObject arrow = Instantiate(tutorialArrow, highlightedObject.transform);
    arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, posY);

    // Delete the arrow when the card has been tapped
    highlightedObject.AddComponent<TutorialArrowRemover>();
  }

  public void TapToContinue()
  {
    // Does nothing during the 0.5-second block after ShowTutorial.
    if(!tapToContinueEnabled)
      return;

    // Hide tutorial bubbles
    dialogPanel1.SetActive(false);
    dialogPanel2.SetActive(false);
    darkBackground.SetActive(false);
    imageSlide1.SetActive (false);

    // Log analytics event
    AnalyticsEvent.TutorialStep(stepNumber, currentTutorialId);

    // Show next step
    ++stepNumber;

    // If the next step exists, show it. Otherwise, end the tutorial
    string[] steps = tutorialConfig.GetStrings("stepNumber", new Dictionary<string, string>{
            {"id", currentTutorialId}
    });

    // Step numbers are compared as strings. For example, after step 3, "4" must be among the
    // tutorial's stepNumber values or the tutorial ends.
    if (steps.Contains(stepNumber.ToString()))
    {
      ShowTutorialStep();
    }
    else
    {
      EndTutorial();
    }
  }

  public void EndTutorial()
  {
    // Clearing the id and the step lets any tutorial start again from step 1.
    AnalyticsEvent.TutorialComplete(currentTutorialId);
    currentTutorialId = string.Empty;
    stepNumber = 1;
  }
}
