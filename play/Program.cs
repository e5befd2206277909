/*
 * Drives the game from a text console. It registers the scene builders, loads "home", then loops:
 * it reads one command per line, runs it, lets the engine run, and prints a text snapshot of what
 * is shown. A command finds its target among shown buttons by name, among board cards by index, or
 * among named objects that carry an EventTrigger. It then fires the same click or pointer handlers
 * the UI would. Screen prints the Debug logs and errors gathered since the last snapshot and then
 * clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's part. Builds the scenes, runs frames of fixed game time, takes one command a
/// line from standard input and prints the screen as text after each.
/// </summary>
public static class Play
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadSceneNow("home");
        Engine.RunUntilIdle(1);
        Console.WriteLine(Screen());
        string line;
        // Application.quitRequested is checked before the next read, so a quit caused by the last
        // command ends the loop without waiting for more input. End of input or a "quit" line also
        // ends it.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            var reply = Command(line.Trim());
            if (reply != null)
                Console.WriteLine(reply);
            // The engine runs after every command, even a rejected one, before the screen is
            // printed.
            Engine.RunUntilIdle();
            Console.WriteLine(Screen());
        }
    }

    /// <summary>Runs one command; returns a complaint when it can't. An exception in the game's handlers is logged, as Unity's event system does.</summary>
    public static string Command(string line)
    {
        // If a game handler throws, the exception goes to Debug.LogException and null is returned,
        // so no complaint line is printed for it.
        try
        {
            return Run(line);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return null;
        }
    }

    static string Run(string line)
    {
        // The line is split into at most two parts, so a name containing spaces stays whole in
        // arg, e.g. "click Mission 1" gives arg "Mission 1". An empty line gives no words, so
        // FirstOrDefault yields null and it is handled like "show".
        var words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var arg = words.Length > 1 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            case "click":
                // Only shown buttons are matched, so a hidden button with the same name on another
                // screen is skipped.
                var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == arg && Shown(b.gameObject));
                if (button == null) return "no button shown: " + arg;
                button.onClick.Invoke();
                return null;
            case "tap":
            case "hold":
            case "rightclick":
                // The match is against GetIndex().ToString(), so "4" finds index 4 but "04" finds
                // nothing. While the board is hidden, Cards() is null and every index is rejected.
                var card = Card(arg);
                if (card == null) return "no card at " + arg;
                if (words[0] == "tap") Press(card.gameObject);
                else if (words[0] == "hold") Hold(card);
                else RightClick(card);
                return null;
            case "press":
                var target = GameObject.Find(arg);
                if (target == null || target.GetComponent<EventTrigger>() == null) return "nothing to press: " + arg;
                Press(target);
                return null;
            case "key":
                if (arg != "escape") return "unknown key: " + arg;
                Input.ReleaseKey(KeyCode.Escape);
                Engine.Frame();
                return null;
            case "wait":
                // The seconds are parsed with the invariant culture, so "0.5" reads the same in
                // any locale. A missing or unparseable value waits 1 second.
                Engine.Run(float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s) ? s : 1);
                return null;
            case "show":
            case null:
                return null;
            default:
                return "commands: click NAME, tap N, hold N, rightclick N, press NAME, key escape, wait S, show, quit";
        }
    }

    /// <summary>The board's cards while the board is shown, else none.</summary>
    static CardController[] Cards()
    {
        var field = GameObject.Find("BattleField");
        // Unity's implicit bool on field covers both a missing object and a destroyed one.
        return field && Shown(field) ? field.GetComponent<BattleField>().GetCards() : null;
    }

    public static CardController Card(string index) => Cards()?.FirstOrDefault(c => c.GetIndex().ToString() == index);

    /// <summary>
    /// Down and up are sent with no time between them, which is how a tap differs from Hold.
    /// </summary>
    public static void Press(GameObject target)
    {
        var trigger = target.GetComponent<EventTrigger>();
        trigger.OnPointerDown(new PointerEventData());
        trigger.OnPointerUp(new PointerEventData());
    }

    public static void Hold(CardController card)
    {
        var trigger = card.GetComponent<EventTrigger>();
        Input.SetMouseButton(0, true);
        trigger.OnPointerDown(new PointerEventData());
        // The engine runs 0.1 s past the card's holdThreshold while button 0 is down, e.g. a
        // threshold of 0.5 runs 0.6 s, so the press lasts past the threshold before it is
        // released.
        Engine.Run(card.GetComponent<TapManager>().holdThreshold + 0.1f);
        Input.SetMouseButton(0, false);
        trigger.OnPointerUp(new PointerEventData());
    }

    public static void RightClick(CardController card)
    {
        // Button 1 is down only while OnMouseOver runs, so that handler sees a right button held.
        Input.SetMouseButton(1, true);
        card.SendMessage("OnMouseOver");
        Input.SetMouseButton(1, false);
    }

    /// <summary>Active, and under no CanvasGroup that is hidden (which also lets no pointer through).</summary>
    public static bool Shown(GameObject g)
    {
        if (!g.activeInHierarchy) return false;
        for (var t = g.transform; t != null; t = t.parent)
        {
            var group = t.GetComponent<CanvasGroup>();
            // An ancestor with alpha 0, such as a panel built with Panel(..., false), hides
            // everything beneath it.
            if (group != null && (group.alpha <= 0 || !group.blocksRaycasts)) return false;
        }
        return true;
    }

    public static string Screen()
    {
        var lines = new List<string>();
        var energy = GameObject.Find("EnergySystem");
        lines.Add("== scene " + SceneManager.GetActiveScene().name + (energy ? ", energy " + energy.GetComponent<EnergyModel>().energy : "") + " ==");
        var ui = GameObject.Find("UIManager")?.GetComponent<UIManager>();
        if (ui != null)
            lines.Add("shown: " + string.Join(", ", ui.screens.Concat(ui.popups).Where(Shown).Select(g => g.name)));
        var cards = Cards();
        if (cards != null)
        {
            for (var row = 0; row < 3; row++)
                lines.Add(string.Join(" | ", Enumerable.Range(row * 3, 3).Select(i => Describe(cards.FirstOrDefault(c => c.GetIndex() == i), i))));
            lines.Add("abilities: " + string.Join(", ", GameObject.Find("AbilityGrid").GetComponentsInChildren<BattleAbility>()
                .Select(a => a.GetComponent<Item>().name + " " + a.GetComponent<Text>().text)));
        }
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
            if (OffBoard(text) && text.text != "")
                lines.Add(text.transform.parent.name + "/" + text.name + ": " + text.text);
        lines.Add("images: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Image>()
            .Where(i => i.enabled && OffBoard(i)).Select(i => i.name)));
        lines.Add("buttons: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Button>().Where(b => Shown(b.gameObject)).Select(b => b.name)));
        lines.AddRange(GUI.labels.Select(l => "gui: " + l));
        lines.Add("log: " + string.Join("; ", Debug.logs));
        lines.AddRange(Debug.errors.Select(e => "ERROR " + e));
        // The logs are cleared only after they are copied into the snapshot, so each message is
        // printed once.
        Debug.logs.Clear();
        Debug.errors.Clear();
        return string.Join("\n", lines);
    }

    /// <summary>Shown, and not part of the board or the ability buttons, which are printed on their own.</summary>
    static bool OffBoard(Component c)
    {
        for (var t = c.transform; t != null; t = t.parent)
            if (t.name == "BattleField" || t.name == "AbilityGrid") return false;
        return Shown(c.gameObject);
    }

    static string Describe(CardController card, int index)
    {
        if (card == null) return index + ": -";
        // The card line is built from the CardFrame child paths made in Scenes.Card, so renaming a
        // child there breaks these lookups.
        var parts = new List<string> { index + ": " + card.transform.Find("CardFrame/CardImage").GetComponent<Image>().sprite?.name };
        foreach (var label in new[] { "Life", "Value" })
        {
            var text = card.transform.Find("CardFrame/" + label).GetComponent<Text>();
            // activeSelf is checked, not activeInHierarchy, so a label is listed whenever it is
            // switched on itself.
            if (text.gameObject.activeSelf) parts.Add(label.ToLower() + " " + text.text);
        }
        // A prefab instance gets "(Clone)" appended to its name, so this finds a TutorialArrow
        // that was instantiated under the card.
        if (card.transform.Find("TutorialArrow(Clone)")) parts.Add("<- arrow");
        var weapon = card.GetComponentInChildren<Weapon>();
        if (weapon) parts.Add("weapon " + weapon.id + " " + weapon.GetValue());
        parts.AddRange(card.transform.Find("CardFrame/StatusEffects").GetComponentsInChildren<StatusEffect>()
            .Select(s => "status " + s.GetComponent<Image>().sprite?.name));
        return string.Join(" ", parts);
    }
}
