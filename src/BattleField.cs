/*
 * Builds and maintains the 3x3 board of cards under this object and replaces cards that have been
 * killed or destroyed. Awake loads the card prefab and the "worlds" config, which SpawnCard then
 * uses to choose spawn pools. Every spawn goes through SpawnCard, which picks a pool, instantiates
 * the card, loads its data, sends the spawn signals to GameState, and refreshes the UI. Lookups by
 * index, coordinates or type search the current children each time, so they always reflect cards
 * spawned or destroyed so far. ReplaceDeadAndDestroyedCards is a coroutine that runs despawn and
 * spawn animations one card at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleField : MonoBehaviour
{
	private Transform battleField;
	private Player player;
	private CardController cardTemplate;
	private JSONConfigLoader worldsConfig;
	/// <summary>
	/// Counts world-driven spawns across every SpawnCard call on this board, so successive cards
	/// walk through the world's card list in order.
	/// </summary>
	private int spawnedCards = 0;

	void Awake()
	{
		battleField = this.transform;
		cardTemplate = Resources.Load ("Prefabs/Card", typeof(CardController)) as CardController;
		worldsConfig = gameObject.AddComponent<JSONConfigLoader> ();
		worldsConfig.loadConfig ("worlds");
	}

	/// <summary>
	/// When worldId is given, it overrides spawnPool with the next entry in that world's list.
	/// Otherwise the caller's spawnPool is used, and it must not be empty.
	/// </summary>
	public CardController SpawnCard(int index, string spawnPool = "", int turnCount = 0, string worldId = "")
	{
		if (worldId != string.Empty) {
			string[] cardSetOfCurrentWorld = worldsConfig.GetStringsFromColumn (worldId, true);
			// Clamps to the last entry once the list runs out. For a list of 3 pools, spawns 0, 1
			// and 2 use entries 0, 1 and 2, and every later spawn reuses entry 2.
			int spawnListIndex = Mathf.Min (spawnedCards, cardSetOfCurrentWorld.Length - 1);
			spawnPool = cardSetOfCurrentWorld [spawnListIndex];
			++spawnedCards;
		}

		if (spawnPool == string.Empty) {
			throw new UnityException ("Spawn pool id is an empty string");
		}

		CardController newCard = Instantiate (cardTemplate, battleField);
		newCard.transform.localScale = new Vector3 (1, 1, 1);
		newCard.SetIndex (index);
		// Must come after SetIndex and before UpdateUI, because UpdateUI places the card by its
		// index and shows the stats loaded here.
		newCard.SpawnRandom (spawnPool, turnCount, worldId);
		// Sends a generic signal and also one naming the card id, so listeners can react to any
		// spawn or to one card id.
		GameObject.Find("GameState").GetComponent<GameState>().SendSignal("OnSpawnCard");
		GameObject.Find("GameState").GetComponent<GameState>().SendSignal("OnSpawnCard("+newCard.GetId()+")");
		newCard.SendMessage ("OnSpawn", SendMessageOptions.DontRequireReceiver);
		newCard.UpdateUI (false);
		return newCard;
	}

	public Player GetPlayer()
	{
		return player;
	}

	/// <summary>
	/// Index 4 is the centre of the 3x3 grid and always gets the player card. The other eight are
	/// drawn from the world list. The player spawn passes no worldId, so it does not advance
	/// spawnedCards.
	/// </summary>
	public void SpawnInitialBoard(string worldId = "")
	{
		for (int i = 0; i < 9; i++) {
			if (i == 4) {
				CardController playerCard = SpawnCard (i, "player");
				Player playerTemplate = Resources.Load ("Prefabs/Player", typeof(Player)) as Player;
				player = Instantiate (playerTemplate, playerCard.transform);
			} else {
				SpawnCard (i, worldId: worldId);
			}
		}

		// Behaviors on the opening board are marked as past their first turn. Only cards spawned
		// later keep firstTurn set.
		foreach (CardController card in GetCards ()) {
			foreach (CardBehavior cb in card.GetComponents<CardBehavior> ()) {
				cb.firstTurn = false;
			}
		}
	}
		
	public int GetPlayerIndex()
	{
		CardController[] battleFieldCards = battleField.GetComponentsInChildren<CardController> ();
		foreach (CardController card in battleFieldCards)
		{
			if (card != null && card.GetCardType () == "player") {
				return card.GetIndex ();
			}
		}
		// Throws rather than returning a sentinel, so callers such as GetPlayerCard can assume a
		// player card exists.
		throw new UnityException ("Error: No card of type \"player\" found.");
	}

	public CardController GetPlayerCard()
	{
		return GetCardByIndex (GetPlayerIndex ());
	}

	public CardController GetCardByIndex(int index)
	{
		foreach (CardController card in GetCards ()) {
			if (card != null && card.GetIndex () == index) {
				return card;
			}
		}
		throw new UnityException ("Card with index " + index + " not found.");
	}

	/// <summary>
	/// Unlike GetCardByIndex, returns null when no card matches instead of throwing.
	/// </summary>
	public CardController GetCardByCoordinates(Vector2 coordinates)
	{
		foreach (CardController card in GetCards ()) {
			if (card != null && card.GetCoordinates () == coordinates) {
				return card;
			}
		}
		return null;
	}

	public CardController[] GetCards()
	{
		return battleField.GetComponentsInChildren<CardController> ();
	}


	/// <summary>
	/// The card array is read once at the start. Dead or destroyed cards are then handled in turn,
	/// each waiting for its despawn and spawn animations before the next one.
	/// </summary>
	public IEnumerator ReplaceDeadAndDestroyedCards(int turnCount = 0, bool skipFirstTurnForBehaviors = false)
	{
		foreach (CardController card in GetCards ()) {
			if (card.IsDead () || card.IsDestroyed()) {
				if (card.GetCardType () == "enemy") {
					GameObject.Find ("GameState").GetComponent<GameState> ().SendSignal ("OnEnemyKill");
					GameObject.Find("GameState").GetComponent<GameState>().SendSignal("OnEnemyKill("+card.GetId()+")");
				}
				int replaceIndex = card.GetIndex ();
				// Status-effect behavior type names are collected before the card is destroyed, so
				// they can be carried over to the replacement.
				List<string> statusEffects = new List<string> ();
				foreach (CardBehavior cb in card.GetComponents<CardBehavior>()) {
					if (cb.isStatusEffect) {
						statusEffects.Add (cb.GetType ().ToString ());
					}
				}

				yield return StartCoroutine (card.mover.DespawnCard ());

				// The drop pool is read from the old card's model before DestroyCard, and the
				// replacement spawns from that pool at the same index.
				string drop = card.model.drop;
				card.DestroyCard ();
				CardController enemyDrop = SpawnCard (replaceIndex, drop, turnCount);

				// Status effects carry over only when the replacement is an enemy. Their firstTurn
				// is cleared when skipFirstTurnForBehaviors is true.
				if (enemyDrop.GetCardType () == "enemy") {
					foreach (string s in statusEffects) {
						CardBehavior cb = enemyDrop.model.AddCardBehavior (s);
						cb.firstTurn = !skipFirstTurnForBehaviors;
					}
				}

				yield return StartCoroutine (enemyDrop.mover.SpawnCard ());
			}
		}
	}
}
