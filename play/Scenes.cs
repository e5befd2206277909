/*
 * Builds in code the objects the game would get from assets. Register ties Resources paths to
 * prefab factories and scene names to builder methods. Home and Battle each create their managers
 * and a UIManager whose screens are CanvasGroup panels, and wire parts together by setting public
 * fields and adding button listeners. clickSound is static state shared between the builders: Home
 * sets it, Battle clears it, and MakeButton reads it at build time, so only buttons built while it
 * is set play a click. Object names made here, such as BattleField, AbilityGrid, UIManager and
 * EnergySystem, are the ones Play looks up by name.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part that lives in scene and prefab assets: builds the prefabs and the scenes "home" and
/// "battle" from the game's classes, with plain working values for their public fields.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each id is used both as a behavior type name in the Game assembly (e.g. "flamer" resolves
    /// the type flamer) and as an inventory button in Home.
    /// </summary>
    static readonly string[] abilityIds = { "airstrike", "first_aid", "flamer", "railgun", "reload", "sidearm" };
    static readonly string[] vfx = { "RedExplosion", "RegenerateGreen", "SparkleBlue", "SparkleYellow", "SpikyBlastRed", "TorchFireRed", "MuzzleFlashFireballRed" };
    static Sound clickSound;

    public static void Register()
    {
        Resources.Register("Prefabs/Card", Card);
        Resources.Register("Prefabs/Player", () => new GameObject("Player", typeof(Player), typeof(Inventory)));
        Resources.Register("Prefabs/Weapon", Weapon);
        Resources.Register("Prefabs/Ability", Ability);
        foreach (var id in abilityIds)
            Resources.Register("AbilityBehaviors/" + id, () => new GameObject(id, Type.GetType(id + ", Game")));
        Resources.Register("Prefabs/StatusEffect", () => UI("StatusEffect", null, typeof(Image), typeof(StatusEffect)));
        foreach (var name in vfx)
            Resources.Register("Prefabs/" + name, () => Vfx(name));
        Resources.Register("Prefabs/TutorialArrow", () => UI("TutorialArrow", null, typeof(Image)));
        Resources.Register("Prefabs/ItemPanel", ItemPanel);
        SceneManager.Register("home", Home);
        SceneManager.Register("battle", Battle);
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        var g = new GameObject(name, types);
        if (parent != null)
            g.transform.SetParent(parent, false);
        return g;
    }

    static GameObject UI(string name, Transform parent, params Type[] types) =>
        Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray());

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = UI(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        label.fontSize = 30;
        return label;
    }

    static Button MakeButton(string name, Transform parent, UnityAction action, string text = null)
    {
        var button = UI(name, parent, typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(action);
        if (clickSound)
            button.onClick.AddListener(() => clickSound.PlaySFX("sfx/click"));
        if (text != null)
            Label("Label", button.transform, text);
        return button;
    }

    static GameObject Panel(string name, Transform parent, bool shown = true)
    {
        var panel = UI(name, parent, typeof(CanvasGroup));
        // A panel built with shown false has alpha 0, which Play.Shown treats as hidden along with
        // all its children.
        panel.GetComponent<CanvasGroup>().alpha = shown ? 1 : 0;
        return panel;
    }

    static T Inactive<T>(T component) where T : Component
    {
        // Returning the component lets the callers deactivate an object and assign it in one
        // expression.
        component.gameObject.SetActive(false);
        return component;
    }

    static void Bouncing(Text text)
    {
        var scaler = text.gameObject.AddComponent<TextScaler>();
        scaler.maxFontSize = 40;
        scaler.animationTime = 0.2f;
    }

    static GameObject Card()
    {
        // The card prefab carries every card behavior on one object. Its child names are the paths
        // Play.Describe looks up.
        var card = Obj("Card", null, typeof(CardController), typeof(CardModel), typeof(CardViewer), typeof(CardMover),
            typeof(DropSystem), typeof(TapManager), typeof(EventTrigger));
        var mover = card.GetComponent<CardMover>();
        mover.movementTime = 0.2f;
        mover.scalingTime = 0.2f;
        mover.xBuffer = mover.yBuffer = 0.25f;
        var tap = card.GetComponent<TapManager>();
        var trigger = card.GetComponent<EventTrigger>();
        // Pointer down and up are routed to TapManager, and Play.Press and Play.Hold call exactly
        // these two trigger events.
        trigger.triggers.Add(Entry(EventTriggerType.PointerDown, tap.OnMouseDown1));
        trigger.triggers.Add(Entry(EventTriggerType.PointerUp, tap.OnMouseUp1));
        Obj("CardFrameBackground", card.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite =
            Resources.Load("Sprites/CardImages/empty", typeof(Sprite)) as Sprite;
        // Life, Value, CardImage and StatusEffects sit under CardFrame, matching the
        // "CardFrame/..." paths used in Describe.
        var frame = UI("CardFrame", card.transform);
        Bouncing(Label("Life", frame.transform));
        Bouncing(Label("Value", frame.transform));
        var animator = UI("CardImage", frame.transform, typeof(Image), typeof(RectTransformAnimator)).GetComponent<RectTransformAnimator>();
        animator.maxScaleMultiplier = 1.2f;
        animator.animationTimeRotate = 0.3f;
        UI("StatusEffects", frame.transform);
        UI("FlashingPanel", card.transform, typeof(Image), typeof(FlashingPanel));
        return card;
    }

    static EventTrigger.Entry Entry(EventTriggerType id, Action action)
    {
        var entry = new EventTrigger.Entry { eventID = id };
        // The trigger's event data is dropped, so parameterless TapManager methods can serve as
        // callbacks.
        entry.callback.AddListener(data => action());
        return entry;
    }

    static GameObject Weapon()
    {
        var weapon = UI("Weapon", null, typeof(Weapon));
        Bouncing(Label("Value", weapon.transform));
        var scaler = UI("WeaponSprite", weapon.transform, typeof(Image), typeof(SpriteScaler)).GetComponent<SpriteScaler>();
        scaler.maxScaleMultiplier = 1.2f;
        scaler.animationTime = 0.2f;
        return weapon;
    }

    static GameObject Ability()
    {
        // The Text on the ability object itself is what Play prints after the ability's name.
        var ability = UI("Ability", null, typeof(BattleAbility), typeof(RectTransformAnimator), typeof(Text));
        var animator = ability.GetComponent<RectTransformAnimator>();
        animator.maxScaleMultiplier = 1.3f;
        animator.animationTimeBounce = 0.3f;
        UI("AbilityIcon", ability.transform, typeof(Image));
        return ability;
    }

    static GameObject Vfx(string name)
    {
        var effect = Obj(name, null, typeof(ParticleSystemRenderer), typeof(RendererSortingScript), typeof(SelfDestruct));
        // Each effect removes itself 0.5 s after it is spawned.
        effect.GetComponent<SelfDestruct>().timeToSelfDestruct = 0.5f;
        Obj("Particles", effect.transform, typeof(ParticleSystemRenderer));
        return effect;
    }

    static GameObject ItemPanel()
    {
        // ItemPanel is registered as a factory, and Battle loads it as the reward panel's item
        // template.
        var item = UI("ItemPanel", null, typeof(ItemPanelIndependent), typeof(EventTrigger));
        var panel = item.GetComponent<ItemPanelIndependent>();
        panel.icon = UI("ItemIcon", item.transform, typeof(Image)).GetComponent<Image>();
        panel.nameText = Label("ItemName", item.transform);
        panel.amountText = Label("ItemAmount", item.transform);
        return item;
    }

    static DialogPanel Dialog(string name, Transform parent)
    {
        // Child names carry the dialog's name as a prefix, so the three tutorial dialogs get
        // distinct names. The dialog is returned already inactive.
        var dialog = UI(name, parent, typeof(DialogPanel)).GetComponent<DialogPanel>();
        dialog.titleText = Label(name + "Title", dialog.transform);
        dialog.dialogText = Label(name + "Text", dialog.transform);
        dialog.image = UI(name + "Image", dialog.transform, typeof(Image)).GetComponent<Image>();
        return Inactive(dialog);
    }

    static void Battle()
    {
        // Clearing clickSound first means no battle button gets a click listener.
        clickSound = null;
        Obj("GameState", null, typeof(GameState), typeof(AchievementsCounter));
        Obj("SoundManager", null, typeof(SoundManager));
        Obj("EnergySystem", null, typeof(EnergyModel));
        Obj("Transition", null, typeof(Animator));
        // The input handler is kept because the help popup and the tutorial are both handed it
        // below.
        var inputHandler = Obj("InputHandler", null, typeof(InputHandler)).GetComponent<InputHandler>();

        var ui = Obj("UIManager", null, typeof(UIManager)).GetComponent<UIManager>();
        var screen = Panel("BattleScreen", ui.transform);
        // BattleField sits under the BattleScreen panel, so hiding that screen also hides the
        // board for Play.Cards.
        Obj("BattleField", screen.transform, typeof(BattleField));
        UI("AbilityGrid", screen.transform, typeof(AbilityGrid));
        Label("CurrencyText", UI("CurrencyCounter", screen.transform, typeof(CurrencyCounter)).transform);
        var temp = UI("TempCurrencyCounter", screen.transform, typeof(CurrencyCounter));
        // Only the second counter gets a currencyName. The first keeps its default.
        temp.GetComponent<CurrencyCounter>().currencyName = "temp";
        Label("QuartzText", temp.transform);
        var win = UI("WinCondition", screen.transform, typeof(WinCondition));
        win.GetComponent<WinCondition>().progressText = Label("WinProgress", win.transform);
        var overlay = UI("SkillOverlay", screen.transform, typeof(SkillOverlay)).GetComponent<SkillOverlay>();
        // Inactive is applied to the Transform so the hidden object can be assigned straight to a
        // GameObject field.
        overlay.backgroundPanel = Inactive(UI("SkillBackground", overlay.transform, typeof(Image)).transform).gameObject;
        var skillName = Label("SkillName", overlay.transform);
        var slide = skillName.gameObject.AddComponent<RectTransformAnimator>();
        slide.animationTimeMove = 0.4f;
        slide.animationTimeBreak = 0.3f;
        overlay.skillnameText = Inactive(skillName).gameObject;
        var help = UI("HelpPopup", screen.transform, typeof(HelpPopup), typeof(BackButton));
        help.GetComponent<HelpPopup>().helpText = Label("HelpText", help.transform);
        // The popup's own BackButton closes the popup itself, both from HelpClose and as a
        // BackButtonManager listener.
        help.GetComponent<BackButton>().parentObject = help;
        MakeButton("HelpClose", help.transform, help.GetComponent<BackButton>().OnClick, "Close");
        // The popup is deactivated only after its children, including HelpClose, have been built
        // under it.
        Inactive(help.transform);
        inputHandler.helpPopup = help;

        var gameOverScreen = Panel("GameOverScreen", ui.transform);
        var gameOver = Ending("GameOverPanel", gameOverScreen.transform);
        // The high score list is added under the game-over content panel, so it shows and hides
        // with that panel.
        gameOver.highScore = UI("HighScores", gameOver.panel.transform, typeof(HighScoreList)).GetComponent<HighScoreList>();
        gameOver.highScore.scoresText = Label("HighScoresText", gameOver.highScore.transform);
        var missionScreen = Panel("MissionCompleteScreen", ui.transform);
        var mission = Ending("MissionCompletePanel", missionScreen.transform);
        // Only the mission-complete reward image gets an Animator.
        mission.rewardImage.gameObject.AddComponent<Animator>();
        var rewards = UI("RewardPanel", mission.transform, typeof(RewardPanel)).GetComponent<RewardPanel>();
        rewards.crateDisplay = UI("CrateDisplay", rewards.transform);
        rewards.rewardsPanel = Inactive(UI("RewardsPanel", rewards.transform).transform).gameObject;
        rewards.itemPanelTemplate = Resources.Load("Prefabs/ItemPanel", typeof(GameObject)) as GameObject;
        // initialScreen must equal one screen's object name. popups is empty, so Play's "shown"
        // line lists screens only.
        ui.screens = new[] { screen, gameOverScreen, missionScreen, Panel("LoadingScreen", ui.transform) };
        ui.initialScreen = "BattleScreen";
        ui.popups = new GameObject[0];

        var tutorialObject = Obj("Tutorial", null, typeof(TutorialTriggers), typeof(Tutorial));
        var tutorial = tutorialObject.GetComponent<Tutorial>();
        tutorial.inputHandler = inputHandler;
        // The dark background starts inactive and holds the TapToContinue button, so that button
        // can only be clicked once the background is shown.
        tutorial.darkBackground = Inactive(UI("DarkBackground", tutorialObject.transform).transform).gameObject;
        MakeButton("TapToContinue", tutorial.darkBackground.transform, tutorial.TapToContinue, "Tap to continue");
        tutorial.dialogPanel1 = Dialog("DialogPanel1", tutorialObject.transform).gameObject;
        tutorial.dialogPanel2 = Dialog("DialogPanel2", tutorialObject.transform).gameObject;
        tutorial.imageSlide1 = Dialog("ImageSlide1", tutorialObject.transform).gameObject;
        tutorial.cardHighlight = Inactive(UI("CardHighlight", tutorialObject.transform).transform).gameObject;
        // The arrow is a prefab. A copy placed under a card shows in Play.Describe as "<- arrow".
        tutorial.tutorialArrow = Resources.Load("Prefabs/TutorialArrow", typeof(GameObject)) as GameObject;

        Obj("BackButtonManager", null, typeof(BackButtonManager)).GetComponent<BackButtonManager>().listeners = new[] { help };
        Obj("FPS", null, typeof(FPS));
    }

    static GameOverPanel Ending(string name, Transform parent)
    {
        var ending = UI(name, parent, typeof(GameOverPanel)).GetComponent<GameOverPanel>();
        // Game over and mission complete both use GameOverPanel. Its content starts inactive, and
        // the Continue button calls HideGameOverScreen.
        ending.panel = Inactive(UI(name + "Content", ending.transform).transform).gameObject;
        ending.quartzCounterText = Label(name + "Quartz", ending.panel.transform);
        ending.rewardImage = UI(name + "Chest", ending.panel.transform, typeof(Image)).GetComponent<Image>();
        MakeButton(name + "Button", ending.panel.transform, ending.HideGameOverScreen, "Continue");
        return ending;
    }

    static void Home()
    {
        // clickSound is set before any button is made, so every Home button plays the click.
        clickSound = Obj("ButtonSound", null, typeof(Sound)).GetComponent<Sound>();
        Obj("EnergySystem", null, typeof(EnergyModel));
        Obj("SoundManager", null, typeof(SoundManager));
        Obj("Music", null, typeof(AudioSource));
        Obj("EventManager", null, typeof(EventManager));

        var ui = Obj("UIManager", null, typeof(UIManager)).GetComponent<UIManager>();
        var home = Panel("HomeScreen", ui.transform);
        Label("CurrencyText", UI("CurrencyCounter", home.transform, typeof(CurrencyCounter)).transform);
        // The button text joins the mission fields, e.g. "mission1 (collect10quartz, reward
        // reward1)".
        Mission("Mission1", home.transform, "world1", "mission1", "collect10quartz", "reward1");
        Mission("Mission2", home.transform, "world2", "mission2", "win1turn", "none");
        Label("TimeToEnergy", home.transform).gameObject.AddComponent<TimeToEnergy>();
        var rank = Label("Rank", home.transform);
        rank.gameObject.AddComponent<RankUpdater>().rankText = rank;
        ResetButton reset = null;
        // The lambda reads reset only when clicked, and by then it holds the ResetButton added in
        // the same statement. InventoryButton and BattleButton use the same pattern.
        reset = MakeButton("ResetButton", home.transform, () => reset.OnClick(), "Reset").gameObject.AddComponent<ResetButton>();

        // The settings panel has no CanvasGroup, so it is shown and hidden through SetActive
        // rather than alpha.
        var settingsPanel = UI("SettingsPanel", home.transform, typeof(Settings), typeof(BackButton));
        var settings = settingsPanel.GetComponent<Settings>();
        settings.musicButton = MakeButton("MusicButton", settingsPanel.transform, settings.ToggleMusic, "").gameObject;
        settings.sfxButton = MakeButton("SfxButton", settingsPanel.transform, settings.ToggleSFX, "").gameObject;
        MakeButton("LeaderboardButton", settingsPanel.transform, settings.ShowLeaderBoard, "Leaderboard");
        var back = settingsPanel.GetComponent<BackButton>();
        back.parentObject = settingsPanel;
        MakeButton("SettingsBack", settingsPanel.transform, back.OnClick, "Back");
        MakeButton("SettingsButton", home.transform, () => settingsPanel.SetActive(true), "Settings");

        var inventoryPanel = Panel("InventoryPanel", ui.transform, false);
        var info = UI("AbilityInfoPanel", inventoryPanel.transform);
        foreach (var part in new[] { "AbilityName", "AbilityDescription", "AbilityPower", "AbilityCountdown" })
            Label("Text", UI(part, info.transform).transform);
        UI("AbilityIcon", info.transform, typeof(Image));
        // AbilityInfoPanel is added only after its children exist under info.
        var infoPanel = info.AddComponent<AbilityInfoPanel>();
        foreach (var id in abilityIds)
            MakeButton("Ability_" + id, inventoryPanel.transform, () => infoPanel.LoadAbility(id), id);
        MakeButton("InventoryClose", inventoryPanel.transform, () => ui.ShowScreen("HomeScreen"), "Close");

        InventoryButton inventoryButton = null;
        var inventoryButtonObject = MakeButton("InventoryButton", home.transform, () => inventoryButton.OnClick(), "Inventory").gameObject;
        inventoryButtonObject.AddComponent<EquipmentUpgradeNotifier>();
        inventoryButton = inventoryButtonObject.AddComponent<InventoryButton>();
        inventoryButton.enabled = true;
        inventoryButton.inventoryPanel = inventoryPanel;
        var badge = UI("NotificationBadge", inventoryButtonObject.transform, typeof(NotificationBadge), typeof(Image)).GetComponent<NotificationBadge>();
        badge.badgeImage = badge.GetComponent<Image>();
        badge.amountText = Label("BadgeAmount", badge.transform);

        var energyPopup = Panel("EnergyPopup", ui.transform, false);
        Label("EnergyPopupText", energyPopup.transform, "Not enough energy");
        // Closing the popup sets its alpha to 0 directly, which Play.Shown then treats as hidden.
        MakeButton("EnergyPopupClose", energyPopup.transform, () => energyPopup.GetComponent<CanvasGroup>().alpha = 0, "OK");
        ui.screens = new[] { home, inventoryPanel, Panel("LoadingOverlay", ui.transform, false), Panel("LoadingScreen", ui.transform, false) };
        ui.initialScreen = "HomeScreen";
        // energyPopup is listed as a popup, so Play prints it in the "shown" line whenever its
        // alpha is above 0.
        ui.popups = new[] { energyPopup };
        // In Home, BackButtonManager listens to the settings panel. In Battle it listens to the
        // help popup.
        Obj("BackButtonManager", null, typeof(BackButtonManager)).GetComponent<BackButtonManager>().listeners = new[] { settingsPanel };
    }

    static void Mission(string name, Transform parent, string world, string mission, string winCondition, string reward)
    {
        BattleButton battleButton = null;
        battleButton = MakeButton(name, parent, () => battleButton.OnClick(), mission + " (" + winCondition + ", reward " + reward + ")")
            .gameObject.AddComponent<BattleButton>();
        battleButton.worldId = world;
        battleButton.missionId = mission;
        battleButton.winCondition = winCondition;
        battleButton.rewardId = reward;
    }
}
