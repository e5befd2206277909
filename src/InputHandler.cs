/*
 * Routes card taps into turns. While input is blocked, one tap is queued and replayed on unblock.
 * Otherwise, a tap on a card next to the player starts a move through GameState, and any other tap
 * flashes the player's neighbours for 1.3 seconds as a hint. A long press shows help for the card,
 * and a right click sends a test signal and shows a reward crate.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    private GameState gameState;
    private BattleField battleField;
    public bool blockInput;
    public List<CardController> queuedCards;
    public GameObject helpPopup;
    int vfxNumber;
    string[] VFXTest = new string[] { "SparkleBlue", "SparkleYellow", "SpikyBlastRed" };

    private void Awake()
    {
        gameState = GameObject.Find("GameState").GetComponent<GameState>();
        battleField = GameObject.Find("BattleField").GetComponent<BattleField>();
        queuedCards = new List<CardController>();
    }

    public void BlockInput()
    {
        blockInput = true;
    }

    public void UnblockInput()
    {
        blockInput = false;

        // Keeps only the first queued tap. The list is cleared before TapCard, so a tap that is
        // blocked again can queue itself once more.
        if (queuedCards.Count > 0)
        {
            var card = queuedCards[0];
            queuedCards.Clear();
            TapCard(card);
        }
    }

    private void QueueCard(CardController card)
    {
        // Further taps while blocked are dropped, so at most one move waits.
        if (queuedCards.Count < 1)
            queuedCards.Add(card);
    }

    public void TapCard(CardController card)
    {
        if (blockInput)
        {
            QueueCard(card);
            return;
        }

        var playerIndex = battleField.GetPlayerIndex();

        if (card.IsNeighbor(playerIndex))
        {
            gameState.MovePlayer(card.GetIndex());
        }
        else
        {
            var cards = battleField.GetCards();
            foreach (var _card in cards)
            {
                // Stops every flash first, so that repeated taps restart the hint on the
                // neighbours only.
                _card.gameObject.GetComponentInChildren<FlashingPanel>().StopFlashing();
                if (_card.IsNeighbor(playerIndex))
                {
                    _card.gameObject.GetComponentInChildren<FlashingPanel>().FlashForSeconds(1.3f);
                }
            }
        }
    }

    public void RightClick(CardController card)
    {
        //RightClick will just be used to unlock new loot for testing purposes
        gameState.SendSignal("OnResource1Collect");
        GameObject.Find("RewardPanel").GetComponent<RewardPanel>().ShowCrate("reward1");
    }

    public void LongPressCard(CardController card)
    {
        //LongPress displays ability text on card help display
        helpPopup.GetComponent<HelpPopup>().ShowHelp(card.GetId());
    }
}
