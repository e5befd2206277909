using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HomeTests : PlayTest
{
    static string Label(string name) => GameObject.Find(name).GetComponentInChildren<Text>().text;

    static int Energy => Find<EnergyModel>("EnergySystem").energy;

    static bool Shown(string name) => GameObject.Find(name).GetComponent<CanvasGroup>().alpha > 0;

    static void SetEnergy(int energy, double secondsAgo)
    {
        PlayerPrefs.SetInt("energy", energy);
        PlayerPrefs.SetString("energyTime", DateTime.UtcNow.AddSeconds(-secondsAgo).Ticks.ToString());
    }

    /// <summary>Job 1: a mission's button spends one energy, stores the mission and loads the battle.</summary>
    [Fact]
    public void MissionStartSpendsEnergyAndLoadsBattle()
    {
        Load("home");
        Do("click Mission1");
        Assert.Equal("battle", SceneManager.GetActiveScene().name);
        Assert.Equal(4, Energy);
        Assert.Equal(4, PlayerPrefs.GetInt("energy"));
        Assert.Equal("world1", PlayerPrefs.GetString("currentWorld"));
        Assert.Equal("mission1", PlayerPrefs.GetString("currentMission"));
        Assert.Equal("collect10quartz", PlayerPrefs.GetString("currentWinCondition"));
        Assert.Equal("reward1", PlayerPrefs.GetString("currentReward"));
    }

    /// <summary>Job 1: with no energy the EnergyPopup shows, nothing is spent or stored, home stays.</summary>
    [Fact]
    public void MissionWithoutEnergyShowsPopup()
    {
        SetEnergy(0, 0);
        Load("home");
        Assert.False(Shown("EnergyPopup"));
        Do("click Mission1");
        Assert.Equal("home", SceneManager.GetActiveScene().name);
        Assert.True(Shown("EnergyPopup"));
        Assert.Equal(0, Energy);
        Assert.False(PlayerPrefs.HasKey("currentMission"));
    }

    /// <summary>Job 2: energy refills one point per interval of real time, capped, and TimeToEnergy counts down.</summary>
    [Fact]
    public void EnergyRefillsOverTime()
    {
        SetEnergy(1, 2 * 600 + 30);
        Load("home");
        Assert.Equal(3, Energy);
        Assert.Equal(3, PlayerPrefs.GetInt("energy"));
        Assert.Matches("^09:(29|30)$", Label("TimeToEnergy"));
        SetEnergy(4, 3 * 600 + 100);
        Load("home");
        Assert.Equal(5, Energy);
        Assert.Equal("Full", Label("TimeToEnergy"));
        Do("click Mission2");
        Load("home");
        Assert.Equal(4, Energy);
        Assert.Matches("^(10:00|09:59)$", Label("TimeToEnergy"));
    }

    /// <summary>Job 3: the CurrencyCounter shows the banked "player_sc".</summary>
    [Fact]
    public void CurrencyCounterShowsBankedTotal()
    {
        PlayerPrefs.SetInt("player_sc", 42);
        Load("home");
        Assert.Equal("42", Label("CurrencyCounter"));
    }

    /// <summary>Job 4: the badge counts new items and upgrades with events; a click opens the inventory and clears them.</summary>
    [Fact]
    public void InventoryBadgeCountsAndClearsOnOpen()
    {
        PlayerPrefs.SetInt("item_airstrike", 1);
        PlayerPrefs.SetInt("item_flamer", 2);
        PlayerPrefs.SetInt("seen_flamer", 1);
        PlayerPrefs.SetInt("item_reload", 1);
        PlayerPrefs.SetInt("seen_reload", 1);
        Load("home");
        var badge = Find<NotificationBadge>("NotificationBadge");
        Assert.Equal("2", badge.amountText.text);
        Assert.True(badge.badgeImage.enabled);
        Assert.Contains("AnalyticsEvent Custom OnNewItemAvailable", Debug.logs);
        Assert.Contains("AnalyticsEvent Custom OnNewUpgradeAvailable", Debug.logs);
        Do("click InventoryButton");
        Assert.True(Shown("InventoryPanel"));
        Assert.False(Shown("HomeScreen"));
        Assert.Contains("AnalyticsEvent Custom OnOpenInventory", Debug.logs);
        Assert.Equal("", badge.amountText.text);
        Assert.False(badge.badgeImage.enabled);
        Debug.logs.Clear();
        Load("home");
        Assert.Equal("", Find<NotificationBadge>("NotificationBadge").amountText.text);
        Assert.DoesNotContain(Debug.logs, l => l.Contains("OnNew"));
    }

    /// <summary>Job 5: an ability button shows its name, description, icon, power and countdown at its level.</summary>
    [Fact]
    public void AbilityInfoAtLevel()
    {
        PlayerPrefs.SetInt("alvlfirst_aid", 2);
        Load("home");
        Do("click InventoryButton");
        Do("click Ability_first_aid");
        Assert.Equal("First Aid", Label("AbilityName"));
        Assert.Equal("Heals you.", Label("AbilityDescription"));
        Assert.Equal("Power: 5", Label("AbilityPower"));
        Assert.Equal("Countdown: 3", Label("AbilityCountdown"));
        Assert.Equal("first_aid", Find<Image>("AbilityIcon").sprite.name);
        Do("click Ability_airstrike");
        Assert.Equal("Power: 2", Label("AbilityPower"));
        Assert.Equal("Countdown: 5", Label("AbilityCountdown"));
    }

    /// <summary>Job 6: music and sfx toggles set the Music volume and silence SoundManager, kept in prefs; the leaderboard shows.</summary>
    [Fact]
    public void SettingsTogglesAndLeaderboard()
    {
        Load("home");
        var music = Find<AudioSource>("Music");
        Assert.Equal(0.4f, music.volume);
        Do("click MusicButton");
        Do("click SfxButton");
        Assert.Equal(0f, music.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("music"));
        Assert.Equal(0, PlayerPrefs.GetInt("sfx"));
        Assert.Equal("Off", Label("SfxButton"));
        Load("home");
        Assert.Equal(0f, Find<AudioSource>("Music").volume);
        Assert.Equal("Off", Label("MusicButton"));
        Debug.logs.Clear();
        SoundManager.instance.PlaySingle("sfx/hurt");
        Assert.DoesNotContain("AudioSource plays hurt", Debug.logs);
        Do("click SfxButton");
        SoundManager.instance.PlaySingle("sfx/hurt");
        Assert.Contains("AudioSource plays hurt", Debug.logs);
        PlayGamesScript.SaveScore(7);
        Do("click LeaderboardButton");
        Assert.Contains(Debug.logs, l => l.StartsWith("Leaderboard 1. local_player "));
    }

    /// <summary>Job 7: after a reported score and the 0.5 s wait, RankUpdater shows the player's rank.</summary>
    [Fact]
    public void RankShownAfterScore()
    {
        PlayGamesScript.SaveScore(100);
        SceneManager.LoadSceneNow("home");
        Engine.Frame();
        Assert.Equal("Loading ...", Label("Rank"));
        Engine.Run(0.6f);
        Assert.Equal("Your Rank: 1", Label("Rank"));
    }

    /// <summary>Job 8: ten quick ResetButton clicks wipe prefs and quit; nine, or a 2 s pause between, don't.</summary>
    [Fact]
    public void TenQuickResetClicksWipeAndQuit()
    {
        PlayerPrefs.SetInt("player_sc", 42);
        Load("home");
        for (var i = 0; i < 9; i++)
            Do("click ResetButton");
        Engine.Run(2.1f);
        Do("click ResetButton");
        Assert.False(Application.quitRequested);
        Assert.Equal(42, PlayerPrefs.GetInt("player_sc"));
        Engine.Run(2.1f);
        for (var i = 0; i < 10; i++)
            Do("click ResetButton");
        Assert.True(Application.quitRequested);
        Assert.False(PlayerPrefs.HasKey("player_sc"));
    }

    /// <summary>Job 9: Escape closes the open SettingsPanel and, in battle, the HelpPopup; SettingsBack closes its panel.</summary>
    [Fact]
    public void BackClosesPanels()
    {
        Load("home");
        var settings = GameObject.Find("SettingsPanel");
        Do("key escape");
        Assert.False(settings.activeSelf);
        Do("key escape");
        Do("click SettingsButton");
        Assert.True(settings.activeSelf);
        Do("click SettingsBack");
        Assert.False(settings.activeSelf);
        Load("battle");
        Do("hold 3");
        var help = GameObject.Find("HelpPopup");
        Assert.NotEqual("", help.GetComponent<HelpPopup>().helpText.text);
        Do("key escape");
        Assert.False(help.activeSelf);
    }

    /// <summary>Job 24: every PlaySingle path in src/ and every clashSound plays from Resources; button clicks play "click".</summary>
    [Fact]
    public void EverySoundLoadsAndPlays()
    {
        Load("home");
        var cards = new GameObject("Cards").AddComponent<JSONConfigLoader>();
        cards.loadConfig("cards");
        var weapons = cards.GetStrings("id", new Dictionary<string, string> { { "cardType", "weapon" } });
        var paths = Directory.GetFiles(Path.Combine(Resources.Root, "..", "src"), "*.cs")
            .SelectMany(f => Regex.Matches(File.ReadAllText(f), @"PlaySingle\s*\(\s*""([^""]+)""\s*(\+?)"))
            .SelectMany(m => m.Groups[2].Value == "" ? new[] { m.Groups[1].Value } : weapons.Select(w => m.Groups[1].Value + w))
            .Concat(cards.GetStringsFromColumn("clashSound", true)).Distinct().ToList();
        Assert.Contains("sfx/weapon/incinerator", paths);
        Assert.Contains("sfx/collect", paths);
        foreach (var path in paths)
        {
            Debug.logs.Clear();
            SoundManager.instance.PlaySingle(path);
            Assert.Contains("AudioSource plays " + Path.GetFileName(path), Debug.logs);
        }
        Debug.logs.Clear();
        Do("click SettingsButton");
        Assert.Contains("AudioSource plays click", Debug.logs);
    }

    /// <summary>Job 25: in battle the FPS overlay's label shows the frame time in ms and fps.</summary>
    [Fact]
    public void FpsLabelShowsMsAndFps()
    {
        Load("battle");
        Engine.Run(3);
        Assert.Matches(@"^49\.\d ms \(20 fps\)$", Assert.Single(GUI.labels));
    }
}
