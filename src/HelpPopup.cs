using UnityEngine;
using UnityEngine.UI;

public class HelpPopup : MonoBehaviour
{
    public Text helpText;
    private JSONConfigLoader cardsConfig;

    private void Awake()
    {
        cardsConfig = gameObject.AddComponent<JSONConfigLoader>();
        cardsConfig.loadConfig("cards");
    }

    /// <summary>
    /// Activating first runs Awake on a popup that starts inactive, so the config is loaded.
    /// </summary>
    public void ShowHelp(string cardId)
    {
        gameObject.SetActive(true);
        helpText.text = cardsConfig.getString(cardId, "description");
    }
}
