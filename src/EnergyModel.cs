using System;
using UnityEngine;

/// <summary>
/// One energy point comes back every secondsPerEnergy seconds of real time, up to maxEnergy. The
/// energy and the time of the last refill are kept in PlayerPrefs.
/// </summary>
public class EnergyModel : MonoBehaviour
{
    public int energy;
    public int maxEnergy = 5;
    public int secondsPerEnergy = 600;
    private DateTime lastRefill;

    private void Awake()
    {
        energy = PlayerPrefs.GetInt("energy", maxEnergy);
        lastRefill = new DateTime(long.Parse(PlayerPrefs.GetString("energyTime", DateTime.UtcNow.Ticks.ToString())));
        Refill();
    }

    private void Update()
    {
        Refill();
    }

    public void ChangeEnergy(int delta)
    {
        Refill();
        // The refill clock only runs while energy is below the maximum.
        if (energy >= maxEnergy)
            lastRefill = DateTime.UtcNow;
        energy += delta;
        Save();
    }

    public string GetTimeToRefresh()
    {
        Refill();
        if (energy >= maxEnergy)
            return "Full";
        var left = lastRefill.AddSeconds(secondsPerEnergy) - DateTime.UtcNow;
        return string.Format("{0:00}:{1:00}", (int)left.TotalMinutes, left.Seconds);
    }

    private void Refill()
    {
        var points = (int)((DateTime.UtcNow - lastRefill).TotalSeconds / secondsPerEnergy);
        if (energy >= maxEnergy || points <= 0)
            return;
        energy = Mathf.Min(energy + points, maxEnergy);
        lastRefill = lastRefill.AddSeconds(points * secondsPerEnergy);
        Save();
    }

    private void Save()
    {
        PlayerPrefs.SetInt("energy", energy);
        PlayerPrefs.SetString("energyTime", lastRefill.Ticks.ToString());
    }
}
