/*
 * Starts a mission from a button. When the button is enabled and energy is above zero, it spends
 * one energy and stores the world, win condition, mission and reward ids in PlayerPrefs, where the
 * battle scene reads them. It then logs a level-start analytics event and loads the battle scene
 * behind a loading overlay.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class BattleButton : MonoBehaviour
{
    public string worldId = string.Empty;
    public string missionId = string.Empty;
    public string winCondition = string.Empty;
    public string rewardId = string.Empty;
    public bool enabled = true;

    public void OnClick()
    {
        if (!enabled)
            return;

        var _uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();

        var _energy = GameObject.Find("EnergySystem").GetComponent<EnergyModel>();
        // Zero or negative energy only shows the energy popup; energy and the saved ids stay
        // unchanged.
        if (_energy.energy <= 0)
        {
            _uiManager.ShowPopup("EnergyPopup");
            return;
        }

        _energy.ChangeEnergy(-1);

        PlayerPrefs.SetString("currentWorld", worldId);
        PlayerPrefs.SetString("currentWinCondition", winCondition);
        PlayerPrefs.SetString("currentMission", missionId);
        AnalyticsEvent.LevelStart(missionId);

        PlayerPrefs.SetString("currentReward", rewardId);

        _uiManager.ShowScreen("LoadingOverlay");
        SceneManager.LoadScene("battle");
    }
}
