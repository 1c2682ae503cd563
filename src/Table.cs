/*
 * Holds the state of one round and the rules for what the human may do. Initialize copies scene
 * references from GameManager and must run before any other method; SetHands then seats the
 * players, and StartRound builds the round's card objects into the play pile. During play, Move
 * relocates cards by numeric card and pile ids, SetGameState swaps the penalty and ordered-suit
 * widgets, and isCardMatch tests a card against requiredSuit, requiredRank, gameState and the
 * RuleSet. ShowSeatSummary and ShowResult are coroutines that reveal hands and choose the end
 * message.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base table shared by ClientTable and SingleTable; holds round state and decides which cards the
/// human may play. Subclasses supply turn handling, the play button and suit choice.
/// </summary>
public abstract class Table : MonoBehaviour, ITable
{
    // Set from GameManager
    public RuleSet ruleSet;
    /// <summary>
    /// Seat 0 is the hand this class treats as the human's in its turn, match and move checks.
    /// </summary>
    public Hand[] hands;

    public Stack playPile;
    public Stack discardPile;
    public Stack tempPile;

    public Button buttonPlay;
    public SuitSelectorControl suitSelector;
    public OrderedSuitControl orderedSuitControl;
    public PenaltyControl penaltyControl;
    public MessageEndGame msgEndGame;

    [Header("Variables")]
    public GameManager gm;
    public bool isPlayerTurn;
    public bool isClockwise = true;
    public CardControl lastPlayPileCard;
    public Hand queue; // currentPlayer

    public GameState gameState;
    public int nDrawCards;
    public bool canTakeCard;
    public string requiredSuit;
    public string requiredRank;

    /// <summary>
    /// Every card object of the round, in playDeck order; GetCardControl searches it by card id.
    /// </summary>
    public CardControl[] cardControlArray;
    public CardControl selectedCardByPlayer;
    public bool isGameOverShown;
    public bool isPlayerOrderSuit;

    public void Initialize()
    {
        gm = GameManager.instance;
        hands = GameManager.instance.hands;
        playPile = GameManager.instance.playPile;
        discardPile = GameManager.instance.discardPile;
        tempPile = GameManager.instance.tempPile;
        buttonPlay = GameManager.instance.gameBoardPanel.buttonPlay;
        suitSelector = GameManager.instance.suitSelector;
        orderedSuitControl = GameManager.instance.orderedSuitControl;
        penaltyControl = GameManager.instance.penaltyControl;
        msgEndGame = GameManager.instance.msgEndGame;
        // A listener is added on every call, so calling Initialize twice makes one click run
        // PressButtonPlay twice.
        buttonPlay.onClick.AddListener(PressButtonPlay);
    }

    public void SetHands(List<Player> players)
    {
        ClearHands();

        // Seats keep players apart: two players use seats 0 and 2, three use 0, 1 and 3, and four
        // use all. Any other count seats only the first player.
        hands[0].Set(players[0]);
        if (players.Count == 2)
        {
            hands[2].Set(players[1]);
        }
        else if (players.Count == 3)
        {
            hands[1].Set(players[1]);
            hands[3].Set(players[2]);
        }
        else if (players.Count == 4)
        {
            hands[1].Set(players[1]);
            hands[2].Set(players[2]);
            hands[3].Set(players[3]);
        }
    }

    public void ClearHands()
    {
        foreach (Hand hand in hands)
        {
            hand.Unset();
        }
    }

    public void StartRound(List<Card> playDeck)
    {
        AdMobManager.instance.CountRound();

        // Old cards are destroyed and widgets hidden before the round state is reset.
        ClearTable();
        isPlayerTurn = false;
        lastPlayPileCard = null;
        gameState = GameState.Normal;
        nDrawCards = 0;
        canTakeCard = false;
        requiredSuit = string.Empty;
        requiredRank = string.Empty;
        selectedCardByPlayer = null;
        isClockwise = true;

        // PLAY SET
        cardControlArray = new CardControl[playDeck.Count];
        // Each card object is created under the play pile, bound to its Card and this table, and
        // stored at the same index as in playDeck.
        for (int i = 0; i < playDeck.Count; i++)
        {
            CardControl cardControl = CreateCardObject(GameManager.instance.prefabClearCard, playPile.transform);
            cardControl.SetCard(playDeck[i], this);
            playPile.Add(cardControl, true);
            cardControlArray[i] = cardControl;
        }

        // UI
        GameManager.instance.gameBoardPanel.counterclockwiseDirection.gameObject.SetActive(false);
        GameManager.instance.gameBoardPanel.clockwiseDirection.gameObject.SetActive(false);

        for (int i = 0; i < playPile.cardControls.Count; i++)
        {
            if (playPile.cardControls[i].card.rule == Key.reverse)
            {
                GameManager.instance.gameBoardPanel.clockwiseDirection.gameObject.SetActive(true);
            }
        }
    }

    public void ClearTable()
    {
        foreach (Hand hand in hands)
        {
            hand.HideScore();
            hand.ClearCards();
        }

        discardPile.ClearCards();
        playPile.ClearCards();
        tempPile.ClearCards();
        orderedSuitControl.Hide();
        penaltyControl.Hide();
        suitSelector.Hide();
    }

    public void Move(int sourcePileId, int cardId, int targetPileId)
    {
        // GetSetControl and GetCardControl return null for unknown ids; the source pile's own Move
        // does the transfer.
        CardSetControl sourceSet = GetSetControl(sourcePileId);
        CardControl cardControl = GetCardControl(cardId);
        CardSetControl targetSet = GetSetControl(targetPileId);

        sourceSet.Move(cardControl, targetSet);
    }

    public virtual void ChangeState(bool setPlayerActive, Player queuePlayer, GameState gameState, int _nDrawCards, string _requiredSuit, string _requiredRank, bool _canTakeCard, bool _isClockwise)
    {
      // See ClientTable and SingleTable classes
    }

    public void PlaySound(bool wasPass, GameState newGameState)
    {
        if (wasPass)
        {
            gm.soundManager.PlayPass();
        }

        // The order-suit sound plays only when entering OrderedSuit. It is skipped once if
        // isPlayerOrderSuit marks the human as the one who ordered, and that flag is reset here.
        if (newGameState == GameState.OrderedSuit && gameState != GameState.OrderedSuit)
        {
            if (isPlayerOrderSuit)
            {
                isPlayerOrderSuit = false;
            }
            else
            {
                gm.soundManager.PlaySuitOrder();
            }
        }
    }

    public virtual void EndRound(List<Player> players, GameState gameState, Player playerWinner)
    {
      // See ClientTable and SingleTable classes
    }

    public IEnumerator ShowSeatSummary(Hand hand, bool isWinner)
    {
        // Opponents' cards are turned face-up; the human's cards are left as they are.
        if (!hand.isHuman)
        {
            foreach (CardControl cardControl in hand.cardControls)
            {
                cardControl.RotateToFront();
            }
        }

        yield return null;
        // Runs one frame after the cards start turning.
        hand.RefreshTopScore(ruleSet.score);

        // In game types 2 and 3 every seat shows its bubble score; otherwise only the winner's
        // does.
        if(ruleSet.gameType == 2 || ruleSet.gameType == 3 || isWinner)
        {
            hand.ShowBubbleScore();
        }
    }

    public IEnumerator ShowResult(Hand winner)
    {
        yield return null;

        // && binds tighter than ||, so this reads (EndOfRound and gameType 0) or EndOfGame or
        // EndOfGameOppLeave.
        if (gameState == GameState.EndOfRound && ruleSet.gameType == 0 || gameState == GameState.EndOfGame || gameState == GameState.EndOfGameOppLeave)
        {
            AnalyticsManager.instance.OnEndGame(this, winner != null && winner.isHuman);
        }

        if (gameState == GameState.EndOfGameOppLeave)
        {
            if (winner != null && winner.isHuman)
            {
                msgEndGame.ShowWin(false, this, ruleSet.nPlayers);
            }
            else
            {
                msgEndGame.ShowGameOver(false, this, ruleSet.nPlayers, isGameOverShown);
            }
        }
        else if (gameState == GameState.EndOfGame)
        {
            // Game type 3 ranks by lowest score, and every seated hand tied for the minimum
            // counts. Example: scores 12, 5 and 5 give two lowest hands, and if either is the
            // human a win is shown.
            if (ruleSet.gameType == 3)
            {
                List<Hand> lowestScoreHands = new List<Hand>();
                for (int i = 0; i < hands.Length; i++)
                {
                    if (hands[i].player != null)
                    {
                        if (lowestScoreHands.Count == 0)
                        {
                            lowestScoreHands.Add(hands[i]);
                        }
                        else if (hands[i].player.score == lowestScoreHands[0].player.score)
                        {
                            // same score
                            lowestScoreHands.Add(hands[i]);
                        }
                        else if (hands[i].player.score < lowestScoreHands[0].player.score)
                        {
                            lowestScoreHands.Clear();
                            lowestScoreHands.Add(hands[i]);
                        }
                    }
                }

                foreach (Hand hand in lowestScoreHands)
                {
                    if (hand.isHuman)
                    {
                        msgEndGame.ShowWin(true, this, ruleSet.nPlayers);
                        // Stops after the win message so the game-over message below is not shown
                        // as well.
                        yield break;
                    }
                }
                msgEndGame.ShowGameOver(false, this, ruleSet.nPlayers, isGameOverShown);
            }
            else
            {
                if (winner != null && winner.isHuman)
                {
                    msgEndGame.ShowWin(true, this, ruleSet.nPlayers);
                }
                else
                {
                    msgEndGame.ShowGameOver(false, this, ruleSet.nPlayers, isGameOverShown);
                }
            }
        }
        else
        {
            // When the game goes on, game-over is shown only if the human is out; otherwise only
            // the round-end sound plays.
            if (hands[0].player.isGameOver)
            {
                PlayerHasLost();
            }
            else
            {
                gm.soundManager.PlayRoundEndSound();
            }
        }
    }

    public void PlayerHasLost()
    {
        // On a ClientTable the message appears at most once, guarded by isGameOverShown; other
        // tables show it on every call.
        if (this is ClientTable)
        {
            if (!isGameOverShown)
            {
                msgEndGame.ShowGameOver(true, this, ruleSet.nPlayers, isGameOverShown);
                isGameOverShown = true;
            }
        }
        else
        {
            msgEndGame.ShowGameOver(false, this, ruleSet.nPlayers, isGameOverShown);
        }
    }

    public void SetGameState(GameState state)
    {
        // If change of State, hide UI-element
        if (state != gameState)
        {
            // The old state's widget is hidden only on an actual change, and before gameState is
            // overwritten.
            if (gameState == GameState.PenaltySkip || gameState == GameState.PenaltyDrawAndPass || gameState == GameState.PenaltyDrawAndTurn)
            {
                penaltyControl.Hide();
            }
            else if (gameState == GameState.OrderedSuit)
            {
                orderedSuitControl.Hide();
            }
        }

        gameState = state;

        // Show UI-element
        if (gameState == GameState.PenaltySkip)
        {
            // Shows the rank of the top discard, so the discard pile must hold at least one card
            // when entering PenaltySkip.
            penaltyControl.ShowPenalty(discardPile.cardControls.Last().card.rank);
        }
        else if (gameState == GameState.PenaltyDrawAndPass || gameState == GameState.PenaltyDrawAndTurn)
        {
            penaltyControl.ShowPenalty(nDrawCards);
        }
        else if (gameState == GameState.OrderedSuit)
        {
            orderedSuitControl.ShowSuit(requiredSuit);
        }
    }

    public IEnumerator HumanTurn()
    {
        // In OrderOfSuit the human picks a suit first. With auto-turn on and no playable card, the
        // play button is pressed after a pause; otherwise the human gets the turn.
        if (gameState == GameState.OrderOfSuit)
        {
            suitSelector.Show();
        }
        else if (Tools.GetBoolPlayerPref(Key.isAutoTurn) && !isAvailableHumanTurn())
        {
            yield return new WaitForSeconds(Settings.PauseTime());
            PressButtonPlay();
        }
        else
        {
            StartCoroutine(SetPlayerTurn());
        }
    }

    // Check player-hand cards matching rules
    bool isAvailableHumanTurn()
    {
        foreach (CardControl cardControl in hands[0].cardControls)
        {
            if (isCardMatch(cardControl.card))
            {
                return true;
            }
        }
        return false;
    }

    public IEnumerator SetPlayerTurn()
    {
        isPlayerTurn = true;
        EnableButtonPlay(true);

        // Pauses half a second in PenaltyCover or HadTurn before bringing the human hand to the
        // front.
        if (gameState == GameState.PenaltyCover)
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (gameState == GameState.HadTurn)
        {
            yield return new WaitForSeconds(0.5f);
        }

        hands[0].transform.SetAsLastSibling(); // Move human hand forward
    }

    public void UnsetPlayerTurn()
    {
        // A raised card is returned first so it does not stay lifted after the turn ends.
        if(selectedCardByPlayer != null)
        {
            selectedCardByPlayer.UnselectCard();
        }

        isPlayerTurn = false;
        EnableButtonPlay(false);
        selectedCardByPlayer = null;
    }

    public void EnableButtonPlay(bool isEnable)
    {
        // Label choice: EndOfRound gives start, HadTurn gives done; otherwise take if taking is
        // allowed and cards remain or can be reshuffled, else pass. Example: canTakeCard true in
        // Normal with an empty play pile and reshuffleDeck false gives pass.
        if (isEnable && gameState != GameState.EndOfGame)
        {
            buttonPlay.interactable = true;

            if (gameState == GameState.EndOfRound)
            {
                buttonPlay.GetComponentInChildren<Text>().text = (gm.localizationManager.GetLocalizedValue("gb_btnplay_start"));
            }
            else if (gameState == GameState.HadTurn)
            {
                buttonPlay.GetComponentInChildren<Text>().text = (gm.localizationManager.GetLocalizedValue("gb_btnplay_done"));
            }
            else
            {
                if ((canTakeCard || gameState == GameState.PenaltyCover) && gameState != GameState.HadTurn && gameState != GameState.PenaltySkip)
                {
                    if ((ruleSet.reshuffleDeck || playPile.cardControls.Count > 0))
                    {
                        buttonPlay.GetComponentInChildren<Text>().text = (gm.localizationManager.GetLocalizedValue("gb_btnplay_take"));
                    }
                    else
                    {
                        buttonPlay.GetComponentInChildren<Text>().text = (gm.localizationManager.GetLocalizedValue("gb_btnplay_pass"));
                    }
                }
                else
                {
                    buttonPlay.GetComponentInChildren<Text>().text = (gm.localizationManager.GetLocalizedValue("gb_btnplay_pass"));
                }
            }
        }
        else
        {
            // A disabled button gets an empty label; EndOfGame always lands here.
            buttonPlay.interactable = false;
            buttonPlay.GetComponentInChildren<Text>().text = string.Empty;
        }
    }

    public void SwitchSemafor(Hand queue)
    {
        foreach (Hand hand in hands)
        {
            if (hand == queue)
            {
                // Only the hand whose turn it is gets its indicator switched on.
                hand.ActivateSemafor(true);
            }
            else
            {
                hand.ActivateSemafor(false);
            }
        }
    }

    public CardControl GetCardControl(int id)
    {
        // Linear search by card id; returns null if nothing matches.
        foreach (var cardControl in cardControlArray)
        {
            if (id == cardControl.card.id)
            {
                return cardControl;
            }
        }

        return null;
    }

    public CardSetControl GetSetControl(int pileId)
    {
        // System sets (Play, Discard, Temp)
        if (pileId == Const.PLAY_PILE_ID)
        {
            return playPile;
        }
        else if (pileId == Const.DISCARD_PILE_ID)
        {
            return discardPile;
        }
        else if (pileId == Const.TEMP_PILE_ID)
        {
            return tempPile;
        }

        // Player hands
        foreach (Hand hand in hands)
        {
            if (hand.player != null && hand.player.id == pileId)
            {
                return hand;
            }
        }

        return null;
    }

    public Hand GetHand(int playerId)
    {
        foreach (Hand hand in hands)
        {
            if (hand.player != null && hand.player.id == playerId)
            {
                return hand;
            }
        }
        return null;
    }

    public bool isCardMatch(Card card)
    {
        if (isCardMatch(card, 0, requiredSuit, requiredRank))
        {
            return true;
        }

        return false;
    }

    public bool isCardMatch(Card card, int iteration, string rSuit, string rRank)
    {
        // Joker colour rule: a card of rank W matches any required suit, or with colorJokers only
        // suits of its colour group (B with C or S, R with D or H). The same grouping applies the
        // other way when the required suit itself is B or R.
        bool isMatchSuit = card.suit == rSuit;
        bool isMatchRank = card.rank == rRank;

        // if Joker rule camouflage
        if (card.rank == "W")
        {
            if (ruleSet.colorJokers)
            {
                if (card.suit == "B" && (rSuit == "C" || rSuit == "S") ||
                    card.suit == "R" && (rSuit == "D" || rSuit == "H"))
                {
                    isMatchSuit = true;
                }
            }
            else
            {
                isMatchSuit = true;
            }
        }

        // if regular rule camouflage
        if (rSuit == "B" || rSuit == "R")
        {
            if (ruleSet.colorJokers)
            {
                if (rSuit == "B" && (card.suit == "C" || card.suit == "S") ||
                    rSuit == "R" && (card.suit == "D" || card.suit == "H"))
                {
                    isMatchSuit = true;
                }
            }
            else
            {
                isMatchSuit = true;
            }
        }

        // The state decides what counts. In OrderedSuit a suit match, wildcard or trump passes,
        // but trump is refused when denyReorder is set. In Normal and PenaltyCover suit, rank,
        // required rank X, trump or wildcard all pass.
        if (gameState == GameState.OrderedSuit && (!(card.rule == Key.trump && ruleSet.denyReorder) && (isMatchSuit || card.wildcard || card.rule == Key.trump)))
        {
            return true;
        }
        else if ((gameState == GameState.Normal || gameState == GameState.PenaltyCover) && (isMatchSuit || isMatchRank || rRank == "X" || card.rule == Key.trump || card.wildcard))
        {
            return true;
        }
        else if (gameState == GameState.HadTurn && (ruleSet.oneTurnSameRank && isMatchRank || ruleSet.oneTurnMarriage && isMatchSuit && (card.rank == "Q" && rRank == "K" || card.rank == "K" && rRank == "Q")))
        {
            return true;
        }
        else if ((gameState == GameState.PenaltySkip && ruleSet.stackSkip && card.rule == Key.skipNext) ||
                (gameState == GameState.PenaltyDrawAndPass && ruleSet.stackDraw && card.rule == Key.drawAndPassNext && (isMatchSuit || isMatchRank) ||
                (gameState == GameState.PenaltyDrawAndPass && card.rule == Key.cancelDraw) ||
                 gameState == GameState.PenaltyDrawAndTurn && card.rule == Key.cancelDraw))
        {
            return true;
        }
        return false;
    }

    // Check player possibility move card
    public bool isPlayerCanMoveCard(CardControl cardControl)
    {
        // Only the human's own cards, during their turn and outside EndOfRound. If a different
        // card is selected, it is dropped and false is returned, so that click only clears the old
        // selection.
        if (isPlayerTurn && hands[0].cardControls.Contains(cardControl) && gameState != GameState.EndOfRound)
        {
            if (selectedCardByPlayer == null || selectedCardByPlayer == cardControl)
            {
                return true;
            }
            else
            {
                selectedCardByPlayer.UnselectCard();
            }
        }

        return false;
    }

    // Check player possibility take card
    public bool isPlayerCanTakeCard(CardControl cardControl)
    {
        // Any play-pile card counts when taking is allowed; a selected hand card is dropped first.
        if (isPlayerTurn && playPile.cardControls.Contains(cardControl) && gameState != GameState.EndOfRound && canTakeCard)
        {
            if (selectedCardByPlayer != null)
            {
                selectedCardByPlayer.UnselectCard();
            }

            return true;
        }

        return false;
    }

    public void CheckDirection(bool _isClockwise)
    {
        // The board arrow changes only when the direction actually flips.
        if (isClockwise != _isClockwise)
        {
            isClockwise = _isClockwise;
            GameManager.instance.gameBoardPanel.ChangeDirection(isClockwise);
        }
    }

    public CardControl CreateCardObject(GameObject prefabCard, Transform parent)
    {
        GameObject newCard = Instantiate(prefabCard, parent);
        // Placed at the parent's world position so the new card starts on its pile.
        newCard.transform.position = parent.position;
        return newCard.GetComponent<CardControl>();
    }

    public abstract void PlayerTurn(CardControl cardControl);
    public abstract void PressButtonPlay();
    public abstract void PressSuit(string suit);
}
