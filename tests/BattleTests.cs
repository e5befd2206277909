/*
 * Plays the battle scene through PlayTest's Load, Put, Do and Play.Command and the Engine's frame
 * clock. It then checks the nine-card board by cell index 0 to 8, the hero's hp and weapon, the
 * ability countdowns and the signal counters kept in PlayerPrefs. Prefs that the scene reads at
 * start, such as owned items or the current world, are written before Load.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleTests : PlayTest
{
    static CardController At(int i) => Field.GetCardByIndex(i);
    static CardController Hero => Field.GetPlayerCard();
    /// <summary>
    /// An unset key reads 0, so a signal never sent compares as 0.
    /// </summary>
    static int Ach(string signal) => PlayerPrefs.GetInt("ach_" + signal);
    /// <summary>
    /// GameObject.Find skips inactive objects, so the grid must be active; buttons come back in
    /// hierarchy order.
    /// </summary>
    static BattleAbility[] Abilities => GameObject.Find("AbilityGrid").GetComponentsInChildren<BattleAbility>();
    static string Countdown(int i) => Abilities[i].GetComponent<Text>().text;

    /// <summary>
    /// Overrides apply only when given: hp and value when above 0, state when 0 or more. One
    /// Engine.Frame then passes before the test acts on the card.
    /// </summary>
    static CardController Place(int i, string id, int hp = 0, int value = 0, int state = -1)
    {
        var c = Put(i, id);
        if (hp > 0) c.model.hp = hp;
        if (value > 0) c.model.value = value;
        if (state >= 0) c.GetComponent<CardBehavior>().cardState = state;
        Engine.Frame();
        return c;
    }

    static void Own(params string[] ids)
    {
        foreach (var id in ids)
            PlayerPrefs.SetInt("item_" + id, 1);
    }

    // Job 10 and the start: nine cards of the stored world, player in the centre, one button per owned ability, OnBattleStart.
    [Fact]
    public void BoardFromWorldWithAbilities()
    {
        PlayerPrefs.SetString("currentWorld", "world2");
        Own("airstrike", "reload");
        Load("battle");
        Assert.Equal(9, Field.GetCards().Length);
        Assert.Equal(new[] { "firetrap", "empty", "gemomatic", "quartz", "player", "quartz", "rubble", "quartz", "rat" },
            Enumerable.Range(0, 9).Select(i => At(i).GetId()));
        Assert.Equal(4, Field.GetPlayerIndex());
        // Each button starts at its full countdown: 5 for Airstrike, 3 for Reload.
        Assert.Equal(new[] { "Airstrike 5", "Reload 3" }, Abilities.Select(a => a.GetComponent<Item>().name + " " + a.GetComponent<Text>().text));
        Assert.Equal(1, Ach("OnBattleStart"));
    }

    // Job 11 and the start: a tap on a neighbour clashes, moves, slides, spawns, sends the turn signals and frees input.
    [Fact]
    public void TapOnNeighbourPlaysTurn()
    {
        Own("airstrike");
        Load("battle");
        Assert.Equal(new[] { "quartz", "quartz", "chest", "golem", "player", "incinerator", "spiketrap", "medkit", "manual" },
            Enumerable.Range(0, 9).Select(i => At(i).GetId()));
        // The medkit below the player should slide into the cell the player leaves, and the quartz
        // value should reach "player_temp".
        var medkit = At(7);
        var quartz = At(1).GetValue();
        var input = Find<InputHandler>("InputHandler");
        Assert.Null(Play.Command("tap 1"));
        Assert.True(input.blockInput);
        Engine.RunUntilIdle();
        Assert.False(input.blockInput);
        // The player goes from 4 to 1 and the medkit from 7 to 4; a new card fills 7, so the board
        // still holds nine.
        Assert.Equal(1, Field.GetPlayerIndex());
        Assert.Same(medkit, At(4));
        Assert.NotSame(medkit, At(7));
        Assert.Equal(9, Field.GetCards().Length);
        Assert.Equal(quartz, PlayerPrefs.GetInt("player_temp"));
        Assert.Equal("4", Countdown(0));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Ach("OnTurn"), Ach("EOT_OnTurn"), Ach("EOT_OnBattleStart") });
    }

    // Job 11: heal up to the cap, manual into the inventory, chest swapped in place, empty, weapon card.
    [Fact]
    public void ClashByCardType()
    {
        Load("battle");
        // Hp starts at 10: 6 damage leaves 4, then the medkit adds its value.
        Hero.LoseHp(6);
        var heal = Place(5, "medkit").GetValue();
        Do("tap 5");
        Assert.Equal(4 + heal, Hero.GetHp());
        // From 5, a value-4 medkit on top of that still reads 10, the cap.
        Place(4, "medkit", value: 4);
        Do("tap 4");
        Assert.Equal(10, Hero.GetHp());
        Place(3, "manual");
        Do("tap 3");
        Assert.Equal(1, PlayerPrefs.GetInt("item_airstrike"));
        // From 3, the chest at 4 opens in place: the player stays at 3 and cell 4 becomes loot.
        Place(4, "chest");
        Do("tap 4");
        Assert.Equal(3, Field.GetPlayerIndex());
        Assert.Contains(At(4).GetId(), new[] { "incinerator", "gemomatic", "fluxphaser", "medkit", "gemdonium", "manual" });
        Place(0, "empty");
        Do("tap 0");
        Assert.Equal(0, Field.GetPlayerIndex());
        Assert.Equal(10, Hero.GetHp());
        Place(1, "gemomatic", value: 3);
        Do("tap 1");
        var weapon = Field.GetPlayer().weapon;
        Assert.Equal(("gemomatic", 3, true), (weapon.id, weapon.GetValue(), weapon.gemify));
    }

    // Job 12: weapon hits wear down and break, kills drop (gemify: gemdonium), burn applies; unarmed the player is hurt and moves in.
    [Fact]
    public void EnemiesAndWeapons()
    {
        Load("battle");
        // The value-4 fluxphaser hits the 3 hp slime: the weapon drops to 4 - 3 = 1, a rat takes
        // cell 4, and the player stays at 5.
        Place(5, "fluxphaser", value: 4);
        Do("tap 5");
        Place(4, "slime", hp: 3);
        Do("tap 4");
        Assert.Equal(("rat", 5, 1), (At(4).GetId(), Field.GetPlayerIndex(), Field.GetPlayer().weapon.GetValue()));
        // The rat drops to 3 - 1 = 2 hp, and the spent weapon reads false.
        At(4).model.hp = 3;
        Do("tap 4");
        Assert.Equal(2, At(4).GetHp());
        Assert.False(Field.GetPlayer().weapon);
        // Unarmed, the hero loses 2, matching the rat's 2 hp (10 - 2 = 8), and moves into cell 4.
        Do("tap 4");
        Assert.Equal((8, 4), (Hero.GetHp(), Field.GetPlayerIndex()));
        Place(3, "gemomatic", value: 2);
        Do("tap 3");
        Place(4, "rat", hp: 1);
        Do("tap 4");
        Assert.Equal("gemdonium", At(4).GetId());
        // The value-3 incinerator hits the 5 hp golem: 5 - 3 = 2 hp left, the golem starts
        // burning, and the hero takes no damage back.
        Place(0, "incinerator", value: 3);
        Do("tap 0");
        var golem = Place(1, "golem", hp: 5);
        Do("tap 1");
        Assert.Equal(2, golem.GetHp());
        Assert.True(golem.model.HasCardBehavior("burning"));
        Assert.Equal(8, Hero.GetHp());
    }

    // Job 13: spiketrap hurts only from an armed side, firetrap hits its armed neighbours and a kill counts once, both turn a quarter a turn.
    [Fact]
    public void TrapsHitArmedSidesAndTurn()
    {
        Load("battle");
        // Both traps' starting states are kept to check the quarter turn at the end.
        var spikes = At(6).GetComponent<spiketrap>();
        var fire = Place(3, "firetrap").GetComponent<firetrap>();
        fire.firstTurn = false;
        var (s, f) = (spikes.cardState, fire.cardState);
        // State 1 spares a player coming up from 4 but hurts one coming across from 1.
        Place(1, "spiketrap", state: 1);
        Do("tap 1");
        Assert.Equal(10, Hero.GetHp());
        var spike = Place(2, "spiketrap", state: 1).GetValue();
        Do("tap 2");
        Assert.Equal(10 - spike, Hero.GetHp());
        var golem = Place(4, "golem", hp: 9);
        var rat = Place(8, "rat");
        // The rat's hp equals the firetrap's value, so one hit kills it exactly.
        var burn = Place(5, "firetrap", state: 2).GetValue();
        rat.model.hp = burn;
        var kills = Ach("OnEnemyKill");
        Do("tap 5");
        Assert.Equal(9 - burn, golem.GetHp());
        Assert.Equal(kills + 1, Ach("OnEnemyKill"));
        Assert.Equal(10 - spike, Hero.GetHp());
        // A quarter turn maps s to (s + 3) % 4: 0 becomes 3, and 2 becomes 1.
        Assert.Equal(((s + 3) % 4, (f + 3) % 4), (spikes.cardState, fire.cardState));
    }

    // Job 14: burning skips its first turn, then costs 1 hp a turn, shows its icon and passes to the enemy that replaces the card.
    [Fact]
    public void BurningTicksShowsAndCarriesOver()
    {
        Load("battle");
        // Turns from the taps on 5, 8, 7 and 4: the slime's hp stays 2, then falls to 1, then the
        // slime dies and a burning rat replaces it, which then loses 1.
        var slime = Place(1, "slime", hp: 2);
        slime.model.AddCardBehavior("burning");
        Do("tap 5");
        Assert.Equal(2, slime.GetHp());
        Assert.Equal("burning", slime.GetComponentInChildren<StatusEffect>().GetComponent<Image>().sprite.name);
        Do("tap 8");
        Assert.Equal(1, slime.GetHp());
        Do("tap 7");
        var rat = At(1);
        Assert.Equal("rat", rat.GetId());
        Assert.True(rat.model.HasCardBehavior("burning"));
        Assert.Equal("burning", rat.GetComponentInChildren<StatusEffect>().GetComponent<Image>().sprite.name);
        var hp = rat.GetHp();
        Do("tap 4");
        Assert.Equal(hp - 1, rat.GetHp());
    }

    // Job 15: three quartz in a row become gemdonium.
    [Fact]
    public void ThreeQuartzInLineBecomeGemdonium()
    {
        Load("battle");
        // Quartz already sits at 0 and 1, so a third at 2 completes the line.
        Place(2, "quartz");
        Do("tap 5");
        Assert.Equal(new[] { "gemdonium", "gemdonium", "gemdonium" }, new[] { At(0).GetId(), At(1).GetId(), At(2).GetId() });
        Assert.Equal(1, Ach("OnMatch3"));
    }

    // Job 16: quartz cuts 1, gemdonium 3; at 0 the overlay shows, the effect runs and the countdown refills.
    [Fact]
    public void AbilitiesCountDownTriggerAndRefill()
    {
        // Each row gives an ability and its full countdown, then the weapon id and value, hero hp
        // and golem damage expected once it fires.
        foreach (var (id, cooldown, weapon, power, hp, hit) in new[] {
            ("airstrike", 5, "fluxphaser", 1, 5, 2), ("first_aid", 4, "fluxphaser", 1, 8, 0), ("flamer", 5, "incinerator", 3, 5, 0),
            ("railgun", 6, "gemomatic", 3, 5, 0), ("reload", 3, "fluxphaser", 3, 5, 0), ("sidearm", 4, "fluxphaser", 3, 5, 0) })
        {
            // Prefs are wiped for each row, so only this ability is owned.
            PlayerPrefs.DeleteAll();
            Own(id);
            Load("battle");
            var state = Find<GameState>("GameState");
            state.SendSignal("OnResource1Collect");
            Assert.Equal((cooldown - 1).ToString(), Countdown(0));
            // The cuts add up to 1 for the quartz plus 3 for each gemdonium, 7 in all, so every
            // countdown here, at most 6, reaches 0.
            state.SendSignal("OnResource2Collect");
            state.SendSignal("OnResource2Collect");
            Field.GetPlayer().GainWeapon(1, "fluxphaser");
            Hero.LoseHp(5);
            var golem = At(3);
            var golemHp = golem.GetHp();
            var overlay = Find<SkillOverlay>("SkillOverlay");
            Place(5, "empty");
            Assert.Null(Play.Command("tap 5"));
            var shown = false;
            // The overlay shows only while the ability plays, so every frame is checked.
            while (Engine.Busy)
            {
                Engine.Frame();
                shown |= overlay.backgroundPanel.activeSelf;
            }
            Assert.True(shown, id);
            Assert.False(overlay.backgroundPanel.activeSelf);
            var w = Field.GetPlayer().weapon;
            Assert.Equal((weapon, power, hp, golemHp - hit), (w.id, w.GetValue(), Hero.GetHp(), golem.GetHp()));
            // The cut past 0 carries into the refill: Airstrike goes 5 - 7 = -2 and refills to 3,
            // which is 2 × 5 - 7. Reload would give -1, so it stays at 0.
            Assert.Equal(Math.Max(0, 2 * cooldown - 7).ToString(), Countdown(0));
        }
    }

    // Job 17: a tap on a non-neighbour flashes the neighbours; a tap during a turn is played after it.
    [Fact]
    public void TapsFlashOrQueue()
    {
        Load("battle");
        // Cell 0 is not next to 4, so no turn is played. The side neighbours 1, 3, 5 and 7 flash,
        // going off after 0.1 s and on again 0.1 s later.
        Assert.Null(Play.Command("tap 0"));
        Func<int, bool> lit = i => At(i).GetComponentInChildren<FlashingPanel>().GetComponent<Image>().enabled;
        Assert.Equal(new[] { false, true, false, true, false, true, false, true, false }, Enumerable.Range(0, 9).Select(lit));
        Engine.Run(0.1f);
        Assert.False(lit(1));
        Engine.Run(0.1f);
        Assert.True(lit(1));
        Engine.RunUntilIdle();
        Assert.False(lit(1));
        Assert.Equal(4, Field.GetPlayerIndex());
        Assert.Null(Play.Command("tap 1"));
        // This tap arrives mid-turn, so it is queued and then played from 1 to 0, giving two
        // turns.
        Assert.Null(Play.Command("tap 0"));
        Assert.Single(Find<InputHandler>("InputHandler").queuedCards);
        Engine.RunUntilIdle();
        Assert.Equal((0, 2), (Field.GetPlayerIndex(), Ach("OnTurn")));
    }

    // Job 18: a long press shows the card's help text and plays no turn.
    [Fact]
    public void LongPressShowsHelp()
    {
        Load("battle");
        Do("hold 3");
        Assert.True(GameObject.Find("HelpPopup"));
        Assert.Equal("Golem. Tough enemy.", Find<Text>("HelpText").text);
        Assert.Equal(4, Field.GetPlayerIndex());
    }

    // Job 19: a right click sends OnResource1Collect and readies crate reward1.
    [Fact]
    public void RightClickCollectsAndShowsCrate()
    {
        Own("airstrike");
        Load("battle");
        Do("rightclick 3");
        // The countdown goes from 5 to 4, as one quartz would cut it.
        Assert.Equal((1, 1, "4"), (Ach("OnResource1Collect"), Ach("OnShowCrate"), Countdown(0)));
        Assert.Equal(4, Field.GetPlayerIndex());
        var crate = Find<RewardPanel>("RewardPanel");
        crate.OpenCrateTrigger();
        Engine.RunUntilIdle();
        Assert.Equal(2, crate.rewardsPanel.GetComponentsInChildren<ItemPanelIndependent>().Length);
    }

    // Job 20: world spawns scale hp and value by the turn count below, at and past the limits; a world with no scaler row does not scale.
    [Fact]
    public void DifficultyScalesWithTurns()
    {
        Load("battle");
        var cfg = new System.Collections.Generic.Dictionary<string, (int min, int cap)>
        {
            ["rat"] = (1, 3), ["slime"] = (2, 4), ["golem"] = (4, 7), ["quartz"] = (1, 3), ["gemdonium"] = (5, 5)
        };
        foreach (var (turn, world) in new[] { (4, "world1"), (5, "world1"), (9, "world1"), (10, "world1"), (11, "world1"), (10, "world2") })
        {
            var seen = new System.Collections.Generic.HashSet<string>();
            for (var n = 0; n < 40; n++)
            {
                var card = Field.SpawnCard(9, "", turn, world);
                var enemy = card.GetCardType() == "enemy";
                // world2 has no scaler, so its factor is 1. In world1, enemies get 1 below turn 5,
                // 1.5 up to turn 9 and 2 from turn 10; other cards get 1 below turn 10, then 2.
                // Golem at turn 9: cap floor(1.5 × 7) = 10, hp 6 to 10.
                var f = world == "world2" ? 1 : enemy ? (turn < 5 ? 1 : turn < 10 ? 1.5f : 2) : turn < 10 ? 1 : 2;
                if (cfg.TryGetValue(card.GetId(), out var c))
                {
                    var (x, cap) = enemy ? (card.GetHp(), card.model.hpCap) : (card.GetValue(), card.model.valueCap);
                    Assert.Equal(Mathf.FloorToInt(f * c.cap), cap);
                    Assert.InRange(x, Mathf.FloorToInt(f * c.min), cap);
                    seen.Add(card.GetCardType());
                }
                card.DestroyCard();
            }
            // Among the 40 spawns, an enemy and a non-enemy from the table must both appear.
            Assert.Equal(2, seen.Count);
        }
    }
}
