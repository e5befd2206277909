/*
 * Decides which tutorials to start when a named signal arrives. SetContext records the current
 * screen, context type and context id. ReceiveSignal looks up tutorial ids in a JSON config, short
 * or full by the A/B flag, passing each current value together with "any" and the signal as the
 * trigger. Each id that comes back is counted in PlayerPrefs. It is started on the same object's
 * Tutorial component when its showAfterN, showEveryN and showMax settings allow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialTriggers : MonoBehaviour
{
    // JSON resource
    private JSONConfigLoader tutorialTriggersConfig;
    private string configName;

    // Context variables
    string screen;
    string contextType;
    string contextId;

    void Awake()
    {
        LoadConfig();
    }

    void LoadConfig()
    {
        string fileName = "tutorialTriggers" + (ABTest.Instance.shortTutorial ? "_short" : string.Empty);
        //Load Config ONLY if different
        if (fileName != configName)
        {
            configName = fileName;
            tutorialTriggersConfig = gameObject.AddComponent<JSONConfigLoader>();
            tutorialTriggersConfig.loadConfig(configName);
            Debug.Log("Reloaded config.");
        }
    }

    /// <summary>
    /// The values stay in place and apply to every later signal until the next call.
    /// </summary>
    public void SetContext(string screen, string contextType, string contextId)
    {
        this.screen = screen;
        this.contextType = contextType;
        this.contextId = contextId;
    }

    public void ReceiveSignal(string signal)
    {
        LoadConfig();
        // Each context key is given both its current value and "any", while the trigger key gets
        // only the signal.
        string[] tutorialIds = tutorialTriggersConfig.GetStrings("tutorialId", new Dictionary<string, string[]>{
          {"screen", new string[] { screen, "any" }},
          {"contextType", new string[] { contextType, "any" }},
          {"contextId", new string[] { contextId, "any" }},
          {"trigger", new string[] { signal }}
      });
        foreach (string tutorialId in tutorialIds)
        {
            TriggerTutorial(tutorialId);
        }
    }

    void TriggerTutorial(string tutorialId)
    {
        bool showTutorial = false;
        // The count is stored per tutorial under "tut_" followed by the id.
        string prefsName = "tut_" + tutorialId;

        // Goes up on every matching signal, whether or not the tutorial is then shown.
        int showCount = PlayerPrefs.GetInt(prefsName, 0);  // Number of times this tutorial has been shown
        int showAfterN = tutorialTriggersConfig.GetInt("showAfterN", new Dictionary<string, string> { { "tutorialId", tutorialId } });
        int showEveryN = tutorialTriggersConfig.GetInt("showEveryN", new Dictionary<string, string> { { "tutorialId", tutorialId } });
        int showMax = tutorialTriggersConfig.GetInt("showMax", new Dictionary<string, string> { { "tutorialId", tutorialId } });

        // Let n be the count including this signal. With showAfterN 3, showEveryN 2 and showMax 5,
        // the tutorial shows at n 3 and 5. At n 7 the stored count of 6 is at least showMax, so it
        // is blocked.
        if (showCount + 1 == showAfterN)
        {
            showTutorial = true;
        }
        if ((showCount + 1 > showAfterN) && ((showCount + 1 - showAfterN) % showEveryN == 0))
        {
            showTutorial = true;
        }
        if (showCount >= showMax)
        {
            showTutorial = false;
        }

        // Is saved before ShowTutorial, so a signal still counts when a running tutorial refuses
        // it.
        PlayerPrefs.SetInt(prefsName, showCount + 1);

        if (showTutorial)
        {
            GetComponent<Tutorial>().ShowTutorial(tutorialId);
        }
    }
}
