/*
 * Plays the battle scene to its three endings: a clash that kills the hero, a mission won on its
 * first turn, and the intro tutorial. Each test checks the banked prefs, the screens shown and the
 * return to the home scene. Text reads a named label, and Active tests presence through
 * GameObject.Find, which skips inactive objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 21-23: game over, mission complete and tutorials, through the battle scene.</summary>
public class EndingTests : PlayTest
{
    static string Text(string name) => Find<Text>(name).text;
    static bool Active(string name) => GameObject.Find(name) != null;
    [Fact]
    public void GameOverBanksQuartzAndGoesHome()
    {
        // The 5 banked here plus the 170 set below gives 175 once the hero, left at 10 - 9 = 1,
        // falls to the golem.
        PlayerPrefs.SetInt("player_sc", 5);
        Load("battle");
        Put(3, "golem");
        // Above every score the other tests report, so the board's best is this game's.
        Find<CurrencyCounter>("TempCurrencyCounter").SetAmount(170);
        Field.GetPlayerCard().LoseHp(9);
        Do("tap 3");
        Assert.Equal(175, PlayerPrefs.GetInt("player_sc"));
        Assert.True(Play.Shown(GameObject.Find("GameOverScreen")));
        Assert.Equal("170 Quartz collected", Text("GameOverPanelQuartz"));
        Assert.Equal("1. local_player: 170\n", Text("HighScoresText"));
        Do("click GameOverPanelButton");
        Assert.Equal("home", SceneManager.GetActiveScene().name);
        Assert.Equal("Your Rank: 1", Text("Rank"));
    }
    [Fact]
    public void MissionCompleteOpensCrateThenGoesHome()
    {
        // Energy is 4 before the win and 5 after it.
        PlayerPrefs.SetInt("energy", 4);
        // win1turn lets the first turn complete the mission.
        PlayerPrefs.SetString("currentWinCondition", "win1turn");
        PlayerPrefs.SetString("currentMission", "mission1");
        PlayerPrefs.SetString("currentReward", "reward1");
        Load("battle");
        var quartz = Put(5, "quartz").GetValue();
        Do("tap 5");
        Assert.True(Find<InputHandler>("InputHandler").blockInput);
        Assert.Equal(5, Find<EnergyModel>("EnergySystem").energy);
        Assert.Equal(1, PlayerPrefs.GetInt("mission1_completed"));
        Assert.Equal(quartz, PlayerPrefs.GetInt("player_sc"));
        Assert.True(Play.Shown(GameObject.Find("MissionCompleteScreen")));
        Assert.True(Active("MissionCompletePanelChest"));
        Do("click MissionCompletePanelButton");
        Do("click MissionCompletePanelButton");
        // Only instantiated ItemPanel clones count as rewards.
        var items = Object.FindObjectsOfType<Item>().Where(i => i.gameObject.name == "ItemPanel(Clone)").ToArray();
        Assert.Equal(2, items.Length);
        // One reward comes from each pool, in order.
        Assert.Contains(items[0].id, new[] { "airstrike", "first_aid", "sidearm" });
        Assert.Contains(items[1].id, new[] { "flamer", "railgun", "reload" });
        foreach (var item in items)
            Assert.Equal("x" + PlayerPrefs.GetInt("item_" + item.id), item.transform.Find("ItemAmount").GetComponent<Text>().text);
        Do("press ItemPanel(Clone)");
        Assert.Equal("home", SceneManager.GetActiveScene().name);
        // Mission2 shows no chest, so one click goes home.
        Do("click Mission2");
        Do("tap 5");
        Assert.False(Active("MissionCompletePanelChest"));
        Do("click MissionCompletePanelButton");
        Assert.Equal("home", SceneManager.GetActiveScene().name);
    }
    [Fact]
    public void TutorialStepsCountsAndShortVariant()
    {
        // 0 picks the long intro; 1, set later, picks the short one.
        PlayerPrefs.SetInt("ab_shortTutorial", 0);
        Load("battle");
        Assert.Equal(1, PlayerPrefs.GetInt("tut_battleIntro"));
        Assert.Equal("Welcome", Text("DialogPanel1Title"));
        // A click right away leaves DialogPanel1 open; after 0.5 s the same click closes it.
        Do("click TapToContinue");
        Assert.True(Active("DialogPanel1"));
        Engine.Run(0.5f);
        Do("click TapToContinue");
        Assert.False(Active("DialogPanel1"));
        Assert.Equal("Clash", Text("DialogPanel2Title"));
        Do("click TapToContinue");
        Assert.Equal("Quartz", Text("ImageSlide1Title"));
        Do("click TapToContinue");
        Assert.False(Active("DarkBackground"));
        // The arrow hangs under card 1, and holding that card removes it.
        Assert.Equal(Play.Card("1").transform, GameObject.Find("TutorialArrow(Clone)").transform.parent);
        Do("hold 1");
        Assert.False(Active("TutorialArrow(Clone)"));
        Do("tap 1");
        Assert.Single(Debug.logs, l => l.StartsWith("AnalyticsEvent TutorialComplete"));
        PlayerPrefs.SetInt("ab_shortTutorial", 1);
        Find<Tutorial>("Tutorial").ShowTutorial("battleIntro");
        Assert.Equal("Tap a neighbour to clash with it and move.", Text("DialogPanel1Text"));
        Engine.Run(0.5f);
        Do("click TapToContinue");
        Assert.True(Active("TutorialArrow(Clone)"));
        Load("battle");
        // After two showings, this load shows no dialog.
        Assert.Equal(2, PlayerPrefs.GetInt("tut_battleIntro"));
        Assert.False(Active("DialogPanel1"));
    }
}
