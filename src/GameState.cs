/*
 * Drives one battle scene. Awake wires up scene objects and reads the world and mission stored
 * before the scene loaded, and Start spawns the board. Each move requested through MovePlayer runs
 * the Clash coroutine as one turn: it blocks input, resolves the target card by type, slides cards
 * along with a lookup table, runs ability triggers, replaces dead cards, clears a quartz match-3
 * and replays buffered signals with an "EOT_" prefix. Every signal fans out to the ability grid,
 * the battlefield, achievements, the win condition and the tutorial. Game over and mission
 * complete add the temporary quartz to player_sc and show their panels after a transition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine; 
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class GameState : MonoBehaviour
{
    private string worldId = string.Empty;
    private string missionId = string.Empty;
    public string rewardId = string.Empty;
    public Player playerPrefab;
    private Player player;
    private UIManager uiManager;
    public AudioClip moveSound;
    public AudioClip hurtSound;
    public AudioClip weaponSound;
    public AudioClip resourceSound;
    private InputHandler inputHandler;
    private CurrencyCounter currencyCounter;
    public CurrencyCounter tempCurrencyCounter;
    private BattleField battleField;
    private GameOverPanel gameOverPanel;
    private GameOverPanel missionCompletePanel;
    private CardController playerCard;
    private GameObject abilityGrid;
    private GameObject winCondition;
    private TutorialTriggers tutorialTriggers;
    /// <summary>
    /// Holds every signal sent since the last end of turn; EmptySignalBuffer replays and clears it.
    /// </summary>
    private List<string> signalBuffer;
    /// <summary>
    /// Incremented at the start of each clash and passed to every spawn and replacement call.
    /// </summary>
    private int playerTurns;
    /// <summary>
    /// Running animation count. StartAnimation and StopAnimation must pair up, or WaitForAnimation
    /// waits forever or returns early.
    /// </summary>
    private int animationsPlaying;
    /// <summary>
    /// Indexed by [origin, destination] for adjacent slots of a 3x3 grid numbered 0 to 8 row by
    /// row. Each entry lists the slots whose cards shift in, ending with -1, and pairs not set here
    /// stay null.
    /// </summary>
    readonly int[,][] replacementOrder = new int[9,9][];

    private void Awake()
    {
        // Every lookup here needs an object with that exact name in the scene at Awake.
        uiManager = GameObject.Find("UIManager").GetComponent<UIManager>();
        currencyCounter = GameObject.Find("CurrencyCounter").GetComponentInChildren<CurrencyCounter>();
        // Overwrites any counter assigned in the inspector.
        tempCurrencyCounter = GameObject.Find("TempCurrencyCounter").GetComponentInChildren<CurrencyCounter>();
        inputHandler = GameObject.Find("InputHandler").GetComponent<InputHandler>();
        gameOverPanel = GameObject.Find("GameOverPanel").GetComponent<GameOverPanel>();
        missionCompletePanel = GameObject.Find("MissionCompletePanel").GetComponent<GameOverPanel>();
        abilityGrid = GameObject.Find("AbilityGrid");
        winCondition = GameObject.Find("WinCondition");
        tutorialTriggers = GameObject.Find("Tutorial").GetComponent<TutorialTriggers>();
        signalBuffer = new List<string>();
        
        // Lookup table for how outside cards replace the current slot when it changes
        //Slot To Move 	    Replacement Order [inner to outer]
        //0, 1	            3, 6
        //0, 3	            1, 2
        //1, 0	            2
        //1, 2	            0
        //1, 4	            0
        //2, 1	            5, 8
        //2, 5	            1, 0
        //3, 0	            6
        //3, 4	            6
        //3, 6	            0
        //4, 1	            7
        //4, 3	            5
        //4, 5	            3
        //4, 7	            1
        //5, 2	            8
        //5, 4	            2
        //5, 8	            2
        //6, 3	            7, 8
        //6, 7	            3, 0
        //7, 4	            8
        //7, 6	            8
        //7, 8	            6
        //8, 5	            7, 6
        //8, 7	            5, 2

        replacementOrder[0,1] = new[] { 3, 6, -1 };
        replacementOrder[0,3] = new[] { 1, 2, -1 };
        replacementOrder[1,0] = new[] { 2, -1 };
        replacementOrder[1,2] = new[] { 0, -1 };
        replacementOrder[1,4] = new[] { 0, -1 };
        replacementOrder[2,1] = new[] { 5, 8, -1 };
        replacementOrder[2,5] = new[] { 1, 0, -1 };
        replacementOrder[3,0] = new[] { 6, -1 };
        replacementOrder[3,4] = new[] { 6, -1 };
        replacementOrder[3,6] = new[] { 0, -1 };
        replacementOrder[4,1] = new[] { 7, -1 };
        replacementOrder[4,3] = new[] { 5, -1 };
        replacementOrder[4,5] = new[] { 3, -1 };
        replacementOrder[4,7] = new[] { 1, -1 };
        replacementOrder[5,2] = new[] { 8, -1 };
        replacementOrder[5,4] = new[] { 2, -1 };
        replacementOrder[5,8] = new[] { 2, -1 };
        replacementOrder[6,3] = new[] { 7, 8, -1 };
        replacementOrder[6,7] = new[] { 3, 0, -1 };
        replacementOrder[7,4] = new[] { 8, -1 };
        replacementOrder[7,6] = new[] { 8, -1 };
        replacementOrder[7,8] = new[] { 6, -1 };
        replacementOrder[8,5] = new[] { 7, 6, -1 };
        replacementOrder[8,7] = new[] { 5, 2, -1 };

        battleField = GameObject.Find("BattleField").GetComponent<BattleField>();

        // Falls back to world1 if no world was stored. An empty mission id still builds keys such
        // as "_completed".
        worldId = PlayerPrefs.GetString("currentWorld", "world1");
        missionId = PlayerPrefs.GetString("currentMission", string.Empty);
    }

    private void Start()
    {
        StartGame();
    }

    private void StartGame()
    {
        // Temporary quartz starts at zero each battle, and GameOver or MissionComplete add it to
        // player_sc.
        tempCurrencyCounter.SetAmount(0);
        playerTurns = 0;
        // UnblockInput also replays a tap queued before the board existed.
        inputHandler.UnblockInput();
        battleField.SpawnInitialBoard(worldId);
        playerCard = battleField.GetCardByIndex(battleField.GetPlayerIndex());
        player = battleField.GetPlayer();

        tutorialTriggers.SetContext("battle", "mission", missionId);
        SendSignal("OnBattleStart");
    }

    /// <summary>
    /// Buffers the signal, then broadcasts it by method name to the grid, the battlefield and their
    /// children, ignoring objects that lack that method, and calls ReceiveSignal on the other three
    /// listeners.
    /// </summary>
    public void SendSignal(string signal)
    {
        signalBuffer.Add(signal);
        abilityGrid.BroadcastMessage(signal, SendMessageOptions.DontRequireReceiver);
        battleField.BroadcastMessage(signal, SendMessageOptions.DontRequireReceiver);
        GetComponent<AchievementsCounter>().ReceiveSignal(signal);
        winCondition.GetComponent<WinCondition>().ReceiveSignal(signal);
        tutorialTriggers.ReceiveSignal(signal);
    }

    private void EmptySignalBuffer(string prefix)
    {
        // Iterates over a copy because each SendSignal appends to signalBuffer. The prefixed
        // copies are appended too, and then everything is cleared; for example, [OnTurn] sends
        // EOT_OnTurn and leaves the buffer empty.
        var buffer = signalBuffer.ToArray();
        foreach (var signal in buffer)
            SendSignal(prefix + "_" + signal);

        signalBuffer.Clear();
    }

    /// <summary>
    /// Adds the battle quartz straight into player_sc; for example, 40 saved plus 7 gives 47.
    /// </summary>
    public void GameOver()
    {
        var sc = PlayerPrefs.GetInt("player_sc");
        sc += tempCurrencyCounter.GetAmount();
        PlayerPrefs.SetInt("player_sc", sc);

        PlayGamesScript.SaveScore(tempCurrencyCounter.GetAmount());
        StartCoroutine(ShowGameOver());
    }

    private IEnumerator ShowGameOver()
    {
        Animator transitionAnimator = GameObject.Find("Transition").GetComponent<Animator>();
        transitionAnimator.SetTrigger("Transition");
        // Lets the transition animation run for half a second before the panel and screen switch.
        yield return new WaitForSeconds(0.5f);
        gameOverPanel.ShowGameOverScreen(tempCurrencyCounter.GetAmount());
        uiManager.ShowScreen("GameOverScreen");
    }

    /// <summary>
    /// Blocks input and drops any queued tap. Setting reward on the panel also stops Clash from
    /// unblocking input at the end of the current turn. It then refunds one energy, marks the
    /// mission completed and banks the quartz.
    /// </summary>
    public void MissionComplete()
    {
        inputHandler.BlockInput();
        inputHandler.queuedCards.Clear();

        GameObject.Find("EnergySystem").GetComponent<EnergyModel>().ChangeEnergy(1);

        AnalyticsEvent.LevelComplete(missionId);

        missionCompletePanel.reward = true;

        PlayerPrefs.SetInt(missionId + "_completed", 1);
        var sc = PlayerPrefs.GetInt("player_sc");
        sc += tempCurrencyCounter.GetAmount();
        PlayerPrefs.SetInt("player_sc", sc);

        StartCoroutine(ShowMissionComplete());
    }

    private IEnumerator ShowMissionComplete()
    {
        Animator transitionAnimator = GameObject.Find("Transition").GetComponent<Animator>();
        transitionAnimator.SetTrigger("Transition");
        yield return new WaitForSeconds(0.5f);
        SendSignal("OnMissionComplete");
        missionCompletePanel.ShowGameOverScreen(tempCurrencyCounter.GetAmount());
        uiManager.ShowScreen("MissionCompleteScreen");
    }

    public void StartAnimation()
    {
        animationsPlaying += 1;
    }

    public void StopAnimation()
    {
        animationsPlaying -= 1;
    }

    public bool AnimationPlaying()
    {
        return animationsPlaying > 0;
    }

    /// <summary>
    /// Returns at once when nothing is playing; otherwise it checks again each frame.
    /// </summary>
    private IEnumerator WaitForAnimation()
    {
        while (AnimationPlaying())
            yield return null;
    }

    public void MovePlayer(int destinationIndex)
    {
        StartCoroutine(Clash(destinationIndex));
    }

    /// <summary>
    /// Input stays blocked for the whole turn and is only unblocked on the normal end path. On
    /// player death, GameOver takes over and input stays blocked, as it does once the mission is won.
    /// </summary>
    private IEnumerator Clash(int targetIndex)
    {
        inputHandler.BlockInput();

        var targetCard = battleField.GetCardByIndex(targetIndex);
        var canMove = true;

        playerTurns++;

        // Sent before resolution, so it is also replayed as EOT_OnClash(id) at the end of the
        // turn.
        SendSignal("OnClash(" + targetCard.GetId() + ")");

        // Item-like cards resolve through their own OnClash coroutine, and the player then moves
        // into their slot.
        switch (targetCard.GetCardType())
        {
            case "manual":
            case "trap":
            case "resource":
            case "weapon":
            case "heal_item":
                yield return StartCoroutine(targetCard.OnClash(playerCard));
                break;

            case "enemy":
                // With a weapon, the player attacks from where it stands and does not move.
                if (player.HasWeapon())
                {
                    SendSignal("OnUseWeapon");
                    targetCard.WeaponDamage(player.weapon.UseWeapon(targetCard.GetHp()));
                    if (player.weapon.burn)
                    {
                        targetCard.model.AddCardBehavior("burning", true);
                        SendSignal("OnBurnEnemy");
                    }
                    // Set only when the hit killed the enemy, and before the replacement call
                    // runs.
                    if (player.weapon.gemify && targetCard.GetHp() <= 0)
                        targetCard.model.drop = "gemdonium";
                    if (targetCard.GetHp() <= 0)
                        SendSignal("OnEnemyWeaponKill");
                    yield return battleField.ReplaceDeadAndDestroyedCards(playerTurns, false);
                    canMove = false;
                }
                else
                {
                    // Without a weapon, the player loses the enemy's hp (for example, 4) and, if
                    // still alive, moves into the enemy's slot.
                    SoundManager.instance.PlaySingle("sfx/hurt");
                    playerCard.LoseHp(targetCard.GetHp());
                    if (playerCard.IsDead())
                    {
                        SoundManager.instance.PlaySingle("sfx/die");
                        AnalyticsEvent.LevelFail(missionId);
                        GameOver();
                        yield break;
                    }
                    SendSignal("OnEnemyKill");
                    SendSignal("OnEnemyKill(" + targetCard.GetId() + ")");
                }
                break;

            // The chest becomes its drop in the same slot, and the player stays put.
            case "chest":
                SoundManager.instance.PlaySingle("sfx/chest");
                yield return StartCoroutine(targetCard.mover.DespawnCard());
                targetCard.DestroyCard();
                var chestDrop = battleField.SpawnCard(targetIndex, targetCard.model.drop, playerTurns, string.Empty);
                yield return StartCoroutine(chestDrop.mover.SpawnCard());
                canMove = false;
                break;

            default:
                break;
        }

        if (canMove)
            yield return StartCoroutine(ExecuteMove(battleField.GetPlayerIndex(), targetIndex));

        // Abilities run one at a time in child order, and each is awaited before the next.
        var abilities = abilityGrid.GetComponentsInChildren<BattleAbility>();

        foreach (var ability in abilities)
            yield return StartCoroutine(ability.CheckTrigger());

        // clean up any cards that died from abilities after player card's clash
        yield return battleField.ReplaceDeadAndDestroyedCards(playerTurns, false);

        // Catches deaths caused by abilities or replacements after the clash itself.
        if (playerCard.IsDead())
        {
            AnalyticsEvent.LevelFail(missionId);
            GameOver();
            yield break;
        }

        // This second replacement pass uses the true flag and comes after OnTurn and before the
        // match-3 check.
        SendSignal("OnTurn");

        yield return battleField.ReplaceDeadAndDestroyedCards(playerTurns, true);

        yield return StartCoroutine(Match3());

        EmptySignalBuffer("EOT");

        if (!missionCompletePanel.reward)
            inputHandler.UnblockInput();
    }

    /// <summary>
    /// Origin and destination must be a pair set in replacementOrder. For example, moving from 1 to
    /// 0 uses {2, -1}: the card in 0 is removed, the player moves from 1 to 0, the card in 2 slides
    /// into 1, and a new card spawns in 2.
    /// </summary>
    private IEnumerator ExecuteMove(int originIndex, int destinationIndex)
    {
        var targetCard = battleField.GetCardByIndex(destinationIndex);
        yield return StartCoroutine(targetCard.mover.DespawnCard());
        targetCard.DestroyCard();

        var movingCard = battleField.GetCardByIndex(originIndex);
        SoundManager.instance.PlaySingle("sfx/movecard");
        yield return StartCoroutine(movingCard.mover.MoveCard(destinationIndex));
        movingCard.SetIndex(destinationIndex);

        var replacementIndexes = replacementOrder[originIndex, destinationIndex];

        foreach (var replacementIndex in replacementIndexes)
        {
            // The slot just vacated becomes the next destination and the next listed slot becomes
            // the source. At -1 the loop stops with destinationIndex on the last vacated slot,
            // where the spawn happens.
            destinationIndex = originIndex;
            originIndex = replacementIndex;

            if(originIndex == -1)
                break;

            movingCard = battleField.GetCardByIndex(originIndex);
            SoundManager.instance.PlaySingle("sfx/movecard");
            yield return StartCoroutine(movingCard.mover.MoveCard(destinationIndex));
            movingCard.SetIndex(destinationIndex);
           
            destinationIndex = originIndex;
        }

        var spawningCard = battleField.SpawnCard(destinationIndex, string.Empty, playerTurns, worldId);
        yield return StartCoroutine(spawningCard.mover.SpawnCard());
    }

    /// <summary>
    /// Despawns run side by side and are awaited through the shared animation counter, not one by
    /// one. Each phase calls CheckForMatch3 again rather than keeping the first result, and at most
    /// one match is cleared per turn.
    /// </summary>
    private IEnumerator Match3()
    {
        if (CheckForMatch3() != null)
        {
            foreach (var matchedCard in CheckForMatch3())
            {
                var card = battleField.GetCardByIndex(matchedCard);
                StartCoroutine(card.mover.DespawnCard());
            }

            SoundManager.instance.PlaySingle("sfx/match3");
            yield return WaitForAnimation();

            foreach (var matchedCard in CheckForMatch3())
            {
                var card = battleField.GetCardByIndex(matchedCard);
                card.DestroyCard();
            }

            foreach (var matchedCard in CheckForMatch3())
            {
                var spawnedCard = battleField.SpawnCard(matchedCard, "gemdonium", playerTurns, string.Empty);
                StartCoroutine(spawnedCard.mover.SpawnCard());
            }

            yield return WaitForAnimation();

            SendSignal("OnMatch3");
        }

        yield return null;
    }

    /// <summary>
    /// Returns the first quartz card whose x or y axis has at least two neighbours, more than one
    /// of them quartz, as that card's index followed by those neighbours, and null when there is
    /// none. For example, quartz at 4 with quartz at 3 and 5 returns 4 and then its x neighbours.
    /// </summary>
    private int[] CheckForMatch3()
    {
        var foundMatch3 = false;
        var match3Cards = new List<int>();

        foreach (var card in battleField.GetCards())
        {
            if (card.GetId() != "quartz")
                continue;

            var xNeighbors = card.GetXNeighbors();
            if (xNeighbors.Length > 1)
            {
                var matches = 0;
                foreach (var neighborIndex in xNeighbors)
                {
                    var neighborCard = battleField.GetCardByIndex(neighborIndex);
                    if (neighborCard.GetId() == card.GetId())
                        matches += 1;
                }

                if (matches > 1)
                {
                    match3Cards.Add(card.GetIndex());
                    match3Cards.AddRange(xNeighbors);
                    return match3Cards.ToArray();
                }
            }

            var yNeighbors = card.GetYNeighbors();
            if (yNeighbors.Length > 1)
            {
                var matches = 0;
                foreach (var neighborIndex in yNeighbors)
                {
                    var neighborCard = battleField.GetCardByIndex(neighborIndex);
                    if (neighborCard.GetId() == card.GetId())
                        matches += 1;
                }

                if (matches > 1)
                {
                    match3Cards.Add(card.GetIndex());
                    match3Cards.AddRange(yNeighbors);
                    return match3Cards.ToArray();
                }
            }
        }
        return null;
    }
}
