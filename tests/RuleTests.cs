/*
 * Checks config lookups and weighted drop pools against the shipped configs, with no scene loaded.
 * Each helper call creates a new GameObject, so tests share no loader state. The base class gives
 * each test its own PlayerPrefs file and seeds UnityEngine.Random with 1, and it fails the test if
 * anything logs an error.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Rules with no scene: config queries, and drop pools on the shipped configs.</summary>
public class RuleTests : PlayTest
{
    static T Add<T>() where T : Component => new GameObject().AddComponent<T>();
    /// <summary>
    /// Returns a loader that has already read the named config, so the query methods can be called
    /// on it right away.
    /// </summary>
    static JSONConfigLoader Config(string name)
    {
        var config = Add<JSONConfigLoader>();
        config.loadConfig(name);
        return config;
    }
    [Fact]
    public void ConfigQueriesByIdAndField()
    {
        var cards = Config("cards");
        Assert.Equal("enemy", cards.getString("golem", "cardType"));
        Assert.Equal(7, cards.getInt("golem", "hpMax"));
        // A missing id or a missing field yields "" or 0 instead of throwing, and the lines below
        // depend on that.
        Assert.Equal("", cards.getString("nope", "cardType"));
        Assert.Equal("", cards.getString("golem", "nope"));
        Assert.Equal(0, cards.getInt("nope", "hpMax"));
        Assert.Equal("1,0,1,0", cards.getString("spiketrap", "additional"));
        Assert.Equal(16, cards.GetStringsFromColumn("clashSound", false).Length);
        Assert.Equal(7, cards.GetStringsFromColumn("clashSound", true).Length);
        Assert.Equal("gemomatic", cards.GetString("asset", new Dictionary<string, string> { { "id", "gemomatic" } }));
        var drops = Config("drops");
        // getStrings and getInts return values in row order across every row with this id, so the
        // weights pair up by index: rat 3, slime 2, golem 1.
        Assert.Equal(new[] { "rat", "slime", "golem" }, drops.getStrings("enemies", "resultId"));
        Assert.Equal(new[] { 3, 2, 1 }, drops.getInts("enemies", "weight"));
        Assert.Empty(drops.getInts("nope", "weight"));
        var upgrades = Config("abilityUpgrades");
        // A row must match the id and also have level equal to "2". An unmatched level such as "9"
        // gives 0.
        Assert.Equal(4, upgrades.getIntByFields("airstrike", "level", "2", "cooldown"));
        Assert.Equal(0, upgrades.getIntByFields("airstrike", "level", "9", "cooldown"));
        var scalers = Config("difficultyScalers");
        Assert.Equal(new[] { 5, 10 }, scalers.getIntArrayByFields("world1", "attribute", "enemy_hp", "turnLimits"));
        Assert.Equal(new[] { 1f, 1.5f, 2f }, scalers.getFloatArrayByFields("world1", "attribute", "enemy_hp", "multipliers"));
        // If no row matches, the array getters return an empty array, not null.
        Assert.Empty(scalers.getIntArrayByFields("world1", "attribute", "enemy_value", "turnLimits"));
        Assert.Equal(new[] { "quartz", "quartz", "chest", "golem", "incinerator", "spiketrap", "medkit", "manual", "world1" },
            Config("worlds").GetStringsFromColumn("world1", true));
    }
    [Fact]
    public void ConfigQueriesByMatchingFields()
    {
        var crates = Config("crates");
        // Distinct slot values from the rows whose id column is reward1.
        Assert.Equal(new[] { 1, 2 }, crates.GetUniqueIntsFromColumn("slot", "id", "reward1"));
        Assert.Empty(crates.GetUniqueIntsFromColumn("slot", "id", "none"));
        Assert.Equal(new[] { "flamer", "railgun", "reload" }, crates.GetStringsByField("reward1", "item", "slot", "2"));
        Assert.Equal(new[] { 2, 2, 1 }, crates.GetIntsByField("reward1", "weight", "slot", "1"));
        var steps = Config("tutorialSteps");
        // Every key in the dictionary must match the row for that row to count.
        Assert.Equal(new[] { "1", "2", "3", "4" }, steps.GetStrings("stepNumber", new Dictionary<string, string> { { "id", "battleIntro" } }));
        var step4 = new Dictionary<string, string> { { "id", "battleIntro" }, { "stepNumber", "4" } };
        Assert.Equal("Card(Clone)", steps.GetString("gameObjectName", step4));
        Assert.Equal(-100, steps.GetInt("posY", step4));
        Assert.Equal("", steps.GetString("title", step4));
        // Step 5 does not exist, so the int query falls back to 0.
        Assert.Equal(0, steps.GetInt("posY", new Dictionary<string, string> { { "id", "battleIntro" }, { "stepNumber", "5" } }));
        var triggers = Config("tutorialTriggers");
        // Each column accepts any value in its array, so rows stored with the literal value "any"
        // also match. The trigger column has no such fallback.
        Dictionary<string, string[]> Match(string screen, string signal) => new Dictionary<string, string[]>
        {
            { "screen", new[] { screen, "any" } }, { "contextType", new[] { "mission", "any" } },
            { "contextId", new[] { "mission1", "any" } }, { "trigger", new[] { signal } },
        };
        Assert.Equal(new[] { "battleIntro" }, triggers.GetStrings("tutorialId", Match("battle", "OnBattleStart")));
        Assert.Empty(triggers.GetStrings("tutorialId", Match("battle", "OnTurn")));
        Assert.Empty(triggers.GetStrings("tutorialId", Match("home", "OnBattleStart")));
    }
    [Fact]
    public void DropPoolsWeightedNestedAndErrors()
    {
        var drops = Add<DropSystem>();
        // With weights of 3, 2 and 1, 600 draws come to roughly 300, 200 and 100. The test checks
        // only that all three appear and in that order.
        var enemies = Enumerable.Range(0, 600).Select(i => drops.GetRandomItemId("enemies")).GroupBy(id => id).ToDictionary(g => g.Key, g => g.Count());
        Assert.Equal(3, enemies.Count);
        Assert.True(enemies["rat"] > enemies["slime"] && enemies["slime"] > enemies["golem"]);
        var loot = Enumerable.Range(0, 100).Select(i => drops.GetRandomItemId("loot")).Distinct().ToArray();
        Assert.Subset(new HashSet<string> { "incinerator", "gemomatic", "fluxphaser", "medkit", "gemdonium", "manual" }, loot.ToHashSet());
        Assert.Contains("fluxphaser", loot);
        // An id with no pool rows comes back unchanged.
        Assert.Equal("rat", drops.GetRandomItemId("rat"));
        Assert.Contains("empty dropId", Assert.Throws<UnityException>(() => drops.GetRandomItemId("")).Message);
        // An unknown pool reports length:0, just as getInts returned nothing for "nope" earlier.
        Assert.Contains("length:0", Assert.Throws<UnityException>(() => drops.GetRandomItemId("nope")).Message);
    }
}
