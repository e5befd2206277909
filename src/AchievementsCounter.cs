using UnityEngine;

/// <summary>
/// Counts every signal under the pref key "ach_" + signal, so the counts last across battles.
/// </summary>
public class AchievementsCounter : MonoBehaviour
{
    public void ReceiveSignal(string signal)
    {
        PlayerPrefs.SetInt("ach_" + signal, PlayerPrefs.GetInt("ach_" + signal, 0) + 1);
    }
}
