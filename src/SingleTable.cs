/*
 * Runs a single-player table. PrepareHands builds players, either new from the rule set and stored
 * names or loaded from PlayerPrefs, and adds a GameEngine component that drives play. The engine
 * calls back ChangeState and EndRound. ChangeState saves the game and starts the human or bot
 * turn, and both kinds of move go back to the engine through GameTurn. SaveGame writes the keys
 * that LoadPlayers and the engine's load path read back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingleTable : Table {

    public GameEngine gameEngine;

    public void PrepareHands(bool isLoad) {
        Initialize();
        isGameOverShown = false;
        List<Player> players = new List<Player>();
        if (!isLoad) {
            ruleSet = GameManager.instance.ruleControl.GetRuleSet();
            // Seat 0 is the human, named by Settings.PlayerName. Seats 1 and up take names from
            // Key.playerName followed by the seat number.
            players.Add(new Player(Const.PLAYER_ID_START_NUMBER, Settings.PlayerName(), this));
            for (int i = 1; i < ruleSet.nPlayers; i++) {
                players.Add(new Player(Const.PLAYER_ID_START_NUMBER + i, PlayerPrefs.GetString(Key.playerName + i), this));
            }
            SetHands(players);
        } else {
            players = LoadPlayers();
        }
        // A new GameEngine component is added on every call.
        gameEngine = this.gameObject.AddComponent<GameEngine>();
        gameEngine.StartGame(players, ruleSet, this, isLoad, true);
    }

    /// <summary>
    /// Reads up to four saved seats, so hands needs at least four entries. In game type 0 scores
    /// restart at 0. Seats whose player is game over are still bound to their hand but are left out
    /// of the returned list.
    /// </summary>
    private List<Player> LoadPlayers() {
        ruleSet = JsonUtility.FromJson<RuleSet>(PlayerPrefs.GetString("saveRules"));
        List<Player> players = new List<Player>();
        ClearHands();
        for (int i = 0; i < 4; i++) {
            if (Tools.GetBoolPlayerPref("isSaveHand" + i)) {
                Player player = JsonUtility.FromJson<Player>(PlayerPrefs.GetString("saveHand" + i));
                if (ruleSet.gameType == 0) {
                    player.score = 0;
                }
                player.SetPile(player.id, this);
                hands[i].Set(player);
                hands[i].RefreshTopScore(ruleSet.score);
            }
        }
        for (int i = 0; i < hands.Length; i++) {
            if (hands[i].player != null && !hands[i].player.isGameOver) {
                players.Add(hands[i].player);
            }
        }
        return players;
    }

    /// <summary>
    /// Creates one card object under playPile for each card; cardControlArray keeps the deck order.
    /// </summary>
    public void SetTable(Card[] playDeck) {
        ClearTable();
        cardControlArray = new CardControl[playDeck.Length];
        for (int i = 0; i < playDeck.Length; i++) {
            CardControl cardControl = CreateCardObject(GameManager.instance.prefabClearCard, playPile.transform);
            cardControl.SetCard(playDeck[i], this);
            cardControlArray[i] = cardControl;
        }
    }

    public void PrepareTable(List<Card> playDeck) {
        ClearTable();
        cardControlArray = new CardControl[playDeck.Count];
        for (int i = 0; i < playDeck.Count; i++) {
            CardControl cardControl = CreateCardObject(GameManager.instance.prefabClearCard, playPile.transform);
            cardControl.SetCard(playDeck[i], this);
            cardControlArray[i] = cardControl;
        }
    }

    /// <summary>
    /// Empties the set's list without destroying objects, then re-adds each card's existing
    /// control, found by card id, with isSet true.
    /// </summary>
    public void SetPile(Pile pile) {
        CardSetControl setControl = GetSetControl(pile.id);
        setControl.cardControls.Clear();
        foreach (Card card in pile.cards) {
            setControl.Add(GetCardControl(card.id), true);
        }
    }

    /// <summary>
    /// Always copies the state and updates the turn light and direction. Only with setPlayerActive
    /// does it save and start a turn: seat 0's player gets HumanTurn and any other gets BotTurn.
    /// </summary>
    public override void ChangeState(bool setPlayerActive, Player queuePlayer, GameState _gameState, int _nDrawCards,
        string _requiredSuit, string _requiredRank, bool _canTakeCard, bool _isClockwise) {
        queue = GetHand(queuePlayer.id);
        SwitchSemafor(queue);
        nDrawCards = _nDrawCards;
        requiredSuit = _requiredSuit;
        requiredRank = _requiredRank;
        canTakeCard = _canTakeCard;
        CheckDirection(_isClockwise);
        SetGameState(_gameState);
        if (setPlayerActive) {
            SaveGame();
            if (hands[0].player != null && hands[0].player.id == queuePlayer.id) {
                StartCoroutine(HumanTurn());
            } else {
                StartCoroutine(BotTurn());
            }
        }
    }

    /// <summary>
    /// The winner's seat, if any, gets its summary flagged true. The game is saved only at
    /// EndOfRound when game type is not 0; otherwise the save flag is cleared so nothing resumes.
    /// Only at EndOfRound does a next turn start.
    /// </summary>
    public override void EndRound(List<Player> players, GameState gameState, Player playerWinner) {
        SetGameState(gameState);
        Hand hand = null;
        if (playerWinner != null) {
            hand = GetHand(playerWinner.id);
        }
        foreach (Player player in players) {
            Hand thisHand = GetHand(player.id);
            if (thisHand == hand) {
                StartCoroutine(ShowSeatSummary(thisHand, true));
            } else {
                StartCoroutine(ShowSeatSummary(thisHand, false));
            }
        }
        if (gameState == GameState.EndOfRound && ruleSet.gameType != 0) {
            SaveGame();
        } else {
            Tools.SetBoolPlayerPref(Pref.isSave, false);
        }
        StartCoroutine(ShowResult(hand));
        if (gameState == GameState.EndOfRound) {
            StartCoroutine(SetPlayerTurn());
        }
    }

    /// <summary>
    /// After the pause, a bot ordering a suit chooses with its own cards and seat 0's cards.
    /// Otherwise it plays the returned card, or passes with GameTurn(false) when none comes back.
    /// </summary>
    private IEnumerator BotTurn() {
        yield return new WaitForSeconds(Settings.PauseTime());
        if (gameState == GameState.OrderOfSuit) {
            string orderSuit = new Bot().SelectSuit(queue.player.cards, ruleSet, hands[0].player.cards, this);
            PlayerChoseSuit(orderSuit);
        } else {
            Card card = new Bot().Turn(queue.player.cards, requiredSuit, requiredRank, this);
            if (card != null) {
                StartCoroutine(gameEngine.GameTurn(card));
            } else {
                StartCoroutine(gameEngine.GameTurn(false));
            }
        }
    }

    public override void PlayerTurn(CardControl cardControl) {
        UnsetPlayerTurn();
        StartCoroutine(gameEngine.GameTurn(cardControl.card));
    }

    public override void PressButtonPlay() {
        UnsetPlayerTurn();
        if (gameState == GameState.EndOfRound) {
            StartCoroutine(gameEngine.StartRound(false));
        } else {
            StartCoroutine(gameEngine.GameTurn(false));
        }
    }

    public override void PressSuit(string suit) {
        isPlayerOrderSuit = true;
        UnsetPlayerTurn();
        PlayerChoseSuit(suit);
    }

    /// <summary>
    /// lastCardSuit is recorded only when the chooser holds exactly one card.
    /// </summary>
    private void PlayerChoseSuit(string suit) {
        if (queue.player.cards.Count == 1) {
            queue.lastCardSuit = suit;
        }
        gameEngine.GameTurn(suit);
    }

    private void SaveGame() {
        for (int i = 0; i < hands.Length; i++) {
            if (hands[i].player != null) {
                Tools.SetBoolPlayerPref("isSaveHand" + i, true);
                PlayerPrefs.SetString("saveHand" + i, JsonUtility.ToJson(hands[i].player));
            } else {
                Tools.SetBoolPlayerPref("isSaveHand" + i, false);
            }
        }
        SaveCards("saveDiscardPile", gameEngine.discardPile.cards);
        SaveCards("savePlayPile", gameEngine.playPile.cards);
        for (int i = 0; i < gameEngine.players.Count; i++) {
            SaveCards("savePlayer" + i, gameEngine.players[i].cards);
        }
        // The queue and the last winner are stored as indexes in the engine's player list;
        // List.IndexOf gives -1 for a player not in it.
        PlayerPrefs.SetInt("saveQueue", gameEngine.players.IndexOf(gameEngine.queue));
        PlayerPrefs.SetInt("saveLastGameWinner", gameEngine.players.IndexOf(gameEngine.lastGameWinner));
        PlayerPrefs.SetInt("saveGameState", (int)gameState);
        PlayerPrefs.SetInt("saveNDrawCards", nDrawCards);
        Tools.SetBoolPlayerPref("saveCanTakeCard", canTakeCard);
        PlayerPrefs.SetInt("savePassCount", gameEngine.passCount);
        PlayerPrefs.SetInt("saveRound", gameEngine.round);
        PlayerPrefs.SetString("saveRequiredSuit", requiredSuit);
        PlayerPrefs.SetString("saveRequiredRank", requiredRank);
        PlayerPrefs.SetString("saveRules", JsonUtility.ToJson(ruleSet));
        Tools.SetBoolPlayerPref(Pref.saveIsClockwise, gameEngine.isClockwise);
        Tools.SetBoolPlayerPref(Pref.isSave, true);
    }

    /// <summary>
    /// Writes the card index values joined with no separator, e.g. 3 and 12 become "312"; an empty
    /// list writes an empty string.
    /// </summary>
    private void SaveCards(string pref, List<Card> cards) {
        string strCardIDs = string.Empty;
        for (int i = 0; i < cards.Count; i++) {
            strCardIDs += cards[i].index;
        }
        PlayerPrefs.SetString(pref, strCardIDs);
    }
}
