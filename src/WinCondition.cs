using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission is won once the signal of the winConditions row "currentWinCondition" has come
/// amount times. Without a condition the mission is never won.
/// </summary>
public class WinCondition : MonoBehaviour
{
    public Text progressText;
    private string signal;
    private int amount;
    private int count;
    private bool completed;

    private void Awake()
    {
        var winConditionsConfig = gameObject.AddComponent<JSONConfigLoader>();
        winConditionsConfig.loadConfig("winConditions");
        var id = PlayerPrefs.GetString("currentWinCondition", string.Empty);
        signal = winConditionsConfig.getString(id, "signal");
        amount = winConditionsConfig.getInt(id, "amount");
        UpdateText();
    }

    public void ReceiveSignal(string signal)
    {
        if (completed || signal != this.signal)
            return;

        count++;
        UpdateText();
        if (count >= amount)
        {
            completed = true;
            GameObject.Find("GameState").GetComponent<GameState>().MissionComplete();
        }
    }

    private void UpdateText()
    {
        progressText.text = count + "/" + amount;
    }
}
