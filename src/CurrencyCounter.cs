/*
 * Shows and stores one currency amount under the PlayerPrefs key "player_" plus currencyName, so
 * the default "sc" uses "player_sc". Reads reload from PlayerPrefs before refreshing the child
 * Text label, and writes save before updating it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CurrencyCounter : MonoBehaviour
{
    private Text counterLabel;
    private int amount;
    public string currencyName = "sc";

    public int GetAmount()
    {
        LoadFromPlayerPrefs();
        counterLabel.text = amount.ToString();
        return amount;
    }

    public void SetAmount(int amount)
    {
        this.amount = amount;
        SaveToPlayerPrefs();
        counterLabel.text = this.amount.ToString();
    }

    /// <summary>
    /// Adds to the amount last loaded or set, not to a fresh read; for example, a cached 5 plus 3
    /// saves 8.
    /// </summary>
    public void AddAmount(int addAmount)
    {
        SetAmount(amount + addAmount);
    }

    public void ShowText(string text)
    {
        counterLabel.text = text;
    }

    /// <summary>
    /// The label is cached here, so Start and every public method need a child Text to exist.
    /// </summary>
    private void Awake()
    {
        counterLabel = GetComponentInChildren<Text>();
    }

    private void Start()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        LoadFromPlayerPrefs();
        counterLabel.text = amount.ToString();
    }

    private void LoadFromPlayerPrefs()
    {
        amount = PlayerPrefs.GetInt("player_" + currencyName, 0);
    }

    private void SaveToPlayerPrefs()
    {
        PlayerPrefs.SetInt("player_" + currencyName, amount);
    }
}
