/*
 * Runs a shedding card game round by round: it builds the deck from the rule set, deals, and
 * drives turns as Unity coroutines, while an ITable is told about every card move and state
 * change. StartGame either starts a fresh round or restores a saved one from PlayerPrefs. After
 * that, each action enters through one of the three GameTurn overloads or PlayerTimeout. These
 * update gameState, the required suit and rank, nDrawCards and queue, then call NextTurn to hand
 * control back to the table. Cards move between Pile objects (the draw pile playPile, discardPile,
 * tempPile and each player's pile), so the table can mirror the model. Round ends go through
 * EndOfRound, which scores according to ruleSet.gameType and reports to table.EndRound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameEngine : MonoBehaviour {
    private ITable table;
    private RuleSet ruleSet;
    /// <summary>
    /// Full card set built once by CreateDeck. StartRound copies it into the draw pile and LoadGame
    /// copies it into tempDeck, so the list itself is not dealt from.
    /// </summary>
    private List<Card> deck;
    /// <summary>
    /// Working copy consumed by SetPile. Each restored card is taken out of it, so no card can be
    /// placed into two piles during a load.
    /// </summary>
    private List<Card> tempDeck = new List<Card>();
    /// <summary>
    /// The top card is the last element of cards, as read by GetLastDiscardCard and the PenaltySkip
    /// and OrderOfSuit handling.
    /// </summary>
    public Pile discardPile;
    public Pile playPile; // сохраняется
    private Pile tempPile; // не сохраняется при сейве

    public List<Player> players;
    /// <summary>
    /// Player whose turn it is; it advances only through NextPlayer, following isClockwise.
    /// </summary>
    public Player queue;
    /// <summary>
    /// Starts the next round. A null value, as after a draw, makes StartRound pick a random
    /// starter.
    /// </summary>
    public Player lastGameWinner;
    private GameState gameState;
    /// <summary>
    /// Grows through SetGameState(state, count), so stacked draw cards add up. It is cleared by the
    /// penalty branches of GameTurn(bool) and by cancelDraw.
    /// </summary>
    private int nDrawCards; // количество карт которые будут взяты несдавшим игроком или после взятия карты "Потяни (N)"

    private bool canTakeCard; // если true, то игрок может взять карту из колоды
        						// canTakeCard сбрасывается при переходе хода к следующему игроку
    public int passCount = 0; // счетчик если несколько пасовавших подряд. Если все пасанули и никто не сходил, то конец раунда
    /// <summary>
    /// Taken from the last played card. GameTurn(string) and the skipNext branch put the marker "N"
    /// into one of these two fields, and "X" means any card.
    /// </summary>
    private string requiredSuit;
    private string requiredRank;

    private bool isRemoveLastPlayer = false; // удалить игрока, у которого истекло время хода
    /// <summary>
    /// Offline game. It enables the dealing handicap in DealCard and per-player scoring for
    /// gameType 0 in EndOfRound.
    /// </summary>
    private bool isSingle;

    public int round = 0; // сохраняется

    public bool isClockwise; // направление игры // сохраняется
    /// <summary>
    /// While set, any switch to GameState.Normal, or the turn coming back to this player, ends the
    /// round.
    /// </summary>
    public Player lastCardPlayer; // не сохраняется при сейве



    /// <summary>
    /// Must run before any turn. CreateDeck reads ruleSet, so ruleSet has to be assigned first, as
    /// it is above.
    /// </summary>
    public void StartGame(List<Player> _players, RuleSet _ruleSet, ITable _table, bool isLoadGame, bool _isSingle) {
        players = _players;
        ruleSet = _ruleSet;
        table = _table;
        isSingle = _isSingle;

        // Each pile carries an id that Pile.Move reports to the table, so these constants must
        // match the table's own pile ids.
        discardPile = new Pile(Const.DISCARD_PILE_ID, table);
        playPile = new Pile(Const.PLAY_PILE_ID, table);
        tempPile = new Pile(Const.TEMP_PILE_ID, table); // не сохраняется при сейве
		CreateDeck();

        if (!isLoadGame) {
            lastGameWinner = null;
            StartCoroutine(StartRound(true));
        }
        else {
            StartCoroutine(LoadGame());
        }
    }

    /// <summary>
    /// Casts the table to SingleTable, so loading only works for a single-player table; any other
    /// ITable makes singleTable null.
    /// </summary>
    IEnumerator LoadGame() {
        SingleTable singleTable = table as SingleTable;
        // The table gets the whole deck first. tempDeck then starts as a full copy, and SetPile
        // removes cards from it as it places them.
        singleTable.PrepareTable(deck);
        tempDeck.Clear();
        foreach (Card c in deck)
            tempDeck.Add(c);

        yield return new WaitForSeconds(0.1f);
        // Piles are rebuilt only after the 0.1 s pause following PrepareTable, and each restored
        // pile is pushed to the table straight away.
        SetPile(PlayerPrefs.GetString("savePlayPile"), playPile);
        singleTable.SetPile(playPile);

        SetPile(PlayerPrefs.GetString("saveDiscardPile"), discardPile);
        singleTable.SetPile(discardPile);

        for (int i = 0; i < players.Count; i++) {
            // Hands are keyed by seat index ("savePlayer0", "savePlayer1", ...), so the players
            // list must be in the same order as when the game was saved.
            SetPile(PlayerPrefs.GetString("savePlayer" + i), players[i].pile);
            singleTable.SetPile(players[i].pile);
        }

        // The saved turn is stored as an index into players, not as a player id.
        queue = players[PlayerPrefs.GetInt("saveQueue")];
        round = PlayerPrefs.GetInt("saveRound");
        int winner = PlayerPrefs.GetInt("saveLastGameWinner"); // -1: a drawn round has no winner
        lastGameWinner = winner < 0 ? null : players[winner];
        gameState = (GameState)PlayerPrefs.GetInt("saveGameState");
        nDrawCards = PlayerPrefs.GetInt("saveNDrawCards");
        canTakeCard = Tools.GetBoolPlayerPref("saveCanTakeCard");
        passCount = PlayerPrefs.GetInt("savePassCount");
        requiredSuit = PlayerPrefs.GetString("saveRequiredSuit");
        requiredRank = PlayerPrefs.GetString("saveRequiredRank");
        isClockwise = Tools.GetBoolPlayerPref(Pref.saveIsClockwise);

        // A save made between rounds reopens the end-of-round screen; any other save resumes play
        // through NextTurn.
        if (gameState == GameState.EndOfRound)
            table.EndRound(players, gameState, lastGameWinner);
        else
            NextTurn();
    }

    /// <summary>
    /// Reads save two characters at a time, each pair being a card index; a six-character string
    /// gives three cards, added to pile in that order. The length must be even, because
    /// Substring(0, 2) on a one-character remainder throws. An index that matches no remaining card
    /// in tempDeck is dropped.
    /// </summary>
    void SetPile(string save, Pile pile) {
        while (save.Length > 0) {
            string cardIndex = save.Substring(0, 2);
            save = save.Remove(0, 2);
            foreach (Card card in tempDeck)
                if (cardIndex == card.index) {
                    pile.cards.Add(card);
                    tempDeck.Remove(card);
                    break;
                }
        }
    }



    public IEnumerator StartRound(bool isFirstRound) {
        // Incremented before anything else, so the first round is 1; EndOfRound compares it with
        // ruleSet.rounds.
        round++;
        discardPile.cards.Clear();
        playPile.cards.Clear();
        tempPile.cards.Clear();

        foreach (Player p in players)
            p.cards.Clear();

        gameState = GameState.Normal;
        nDrawCards = 0;
        canTakeCard = true;
        passCount = 0;
        isClockwise = true;
        lastCardPlayer = null;
        // A new list, so that dealing from the draw pile leaves deck untouched for later rounds.
        playPile.cards = new List<Card>(deck);
		table.StartRound(playPile.cards);

		if (lastGameWinner == null)
            lastGameWinner = players[Random.Range(0, players.Count)];
        // The previous winner, or the random pick made above, both starts and receives the first
        // card action.
        queue = lastGameWinner;
        if (! isFirstRound)
			yield return new WaitForSeconds(0.3f);
        
		// Hands are dealt one player after another, and each full hand finishes before the next
		// starts because the coroutine is awaited.
		for (int i = 0; i < players.Count; i++) {
            // Раздача карт игрокам
            yield return StartCoroutine(MoveToPlayer(players[i], ruleSet.nDealCards));
        }
        yield return new WaitForSeconds(0.5f);
        if (ruleSet.firstCard == 0) {
            // первый игрок взял одну карту из колоды и начал ход с этой карты
            StartCoroutine(MoveToPlayer(queue, 1));
            // StartCoroutine runs MoveToPlayer up to its first yield, so when the draw pile is not
            // empty the drawn card is already last in queue.cards when GameTurn reads it.
            StartCoroutine(GameTurn(queue.cards[queue.cards.Count - 1]));
        }
        else if (ruleSet.firstCard == 1) {
            // первый игрок начал ход с последней карты в своей руке (после раздачи)
            StartCoroutine(GameTurn(queue.cards[queue.cards.Count - 1]));
        }
        else if (ruleSet.firstCard == 2) {
            // первый игрок начинает ход с любой карты
            requiredSuit = "X";
            requiredRank = "X";
            NextTurn();
        }
    }

    /// <summary>
    /// Gives player nCards one at a time with a short pause each. When the draw pile runs out, it
    /// refills the pile from the discard pile. If no refill is possible, the coroutine stops early,
    /// so asking for 4 cards can yield fewer.
    /// </summary>
    IEnumerator MoveToPlayer(Player player, int nCards) {
        for (int i = 0; i < nCards; i++) {
            if (playPile.cards.Count == 0) {
                // More than one card is needed, because the top discard must stay in play. With 10
                // discards, the top card is parked in tempPile, the other 9 go to playPile, and
                // the top card is put back. No shuffle is needed, since DealCard picks a random
                // index.
                if (discardPile.cards.Count > 1 && ruleSet.reshuffleDeck) {
                    // перетасовать колоду
                    discardPile.Move(discardPile.cards[discardPile.cards.Count-1], tempPile);
                    yield return new WaitForSeconds(0.5f);
                    while(discardPile.cards.Count > 0) {
                        discardPile.Move(discardPile.cards[0], playPile);
                        yield return new WaitForSeconds(0.05f);
                    }
                    tempPile.Move(tempPile.cards[0], discardPile);
                }
                else {
                    Debug.Log("Закончились карты, в сбросе 1 карта, game state = " + gameState);
                    yield break;
                }
            }
            DealCard(player);
            yield return new WaitForSeconds(Const.PAUSE_FEW_CARD_DRAW);
        }
    }

    void DealCard(Player player) {
        // Random.Range with int arguments excludes the upper bound, so index covers every card in
        // the draw pile.
        int index = Random.Range(0, playPile.cards.Count);
		Card card = playPile.cards[index];
        // Handicap applies only offline, below difficulty 2, for the last seat in players, and for
        // a card whose rule is set and is neither mustBeCovered nor reverse.
        if (isSingle && PlayerPrefs.GetInt(Key.difficulty) != 2
            && player == players[players.Count - 1]
            && card.rule != string.Empty && card.rule != Key.mustBeCovered && card.rule != Key.reverse) {
            // случайный шанс не выдавать спец-карту человеку
            int chance = Random.Range(0, 100);
            int difficulty;
            if (PlayerPrefs.GetInt(Key.difficulty) == 0)
                difficulty = Const.DIFFICULTY0_CHANGE_CHANCE;
            else 
                difficulty = Const.DIFFICULTY1_CHANGE_CHANCE;
            // For example, with a chance of 30, about 30 of 100 rolls redraw. There is one redraw
            // only, and it can land on another special card.
            if (chance < difficulty) {
                index = Random.Range(0, playPile.cards.Count);
                card = playPile.cards[index];
            }
        }
        playPile.Move(card, player.pile);
    }

    /// <summary>
    /// Hands the current state to the table. The first argument is false when the player is not to
    /// act, which happens for a draw-and-pass or skip penalty whose stacking the rules forbid. In
    /// that case the penalty is applied by AutoPass after 0.5 s through GameTurn(false).
    /// </summary>
    void NextTurn() {
        if (gameState == GameState.PenaltyDrawAndPass && ! ruleSet.stackDraw
            || gameState == GameState.PenaltySkip && ! ruleSet.stackSkip) {
            // Гейм стейт PenaltyDrawAndPass, PenaltySkip приводят к тому, что игрок не может ходить.
			// Ход пропускается автоматически
			table.ChangeState(false, queue, gameState, nDrawCards, requiredSuit, requiredRank, canTakeCard, isClockwise);

            StartCoroutine(AutoPass());
        }
        else { 
            table.ChangeState(true, queue, gameState, nDrawCards, requiredSuit, requiredRank, canTakeCard, isClockwise);
        }
    }
    IEnumerator AutoPass() {
        yield return new WaitForSeconds(.5f);
        StartCoroutine(GameTurn(false));
    }

    /// <summary>
    /// Plays card from the current hand onto the discard pile and resets passCount, because a card
    /// was played. It then applies drawPrevious, checks for a round end, sets the state and
    /// required suit and rank from the card's rule, applies anyNext last, and calls NextTurn.
    /// </summary>
    public IEnumerator GameTurn(Card card) {
        passCount = 0;

        queue.pile.Move(card, discardPile);
		if (card.rule == Key.drawPrevious) {
			// попросить взять X карт игрока который сидел за этим игроком X - параметр правила
			Player previousPlayer = null;
			// The previous player is found by list index, regardless of isClockwise. For example,
			// when queue is players[0], players[last] draws.
			for (int i = 0; i < players.Count; i++) {
				if (queue == players[i]) {
					if (i == 0)
						previousPlayer = players[players.Count-1];
					else 
						previousPlayer = players[i-1];
					break;
				}
			}
			yield return StartCoroutine(MoveToPlayer(previousPlayer, card.ruleParameter));
		}
		// On a round end, a pending draw penalty is still dealt to the next player before scoring,
		// so those cards count in CountScore.
		if (CheckEndOfRound(card)) { 
            // Обработка взятия карт игроком которого этот ход привел к концу раунда
			lastGameWinner = queue;
			if (card.rule == Key.drawAndPassNext) {
                NextPlayer();
                SetGameState(GameState.PenaltyDrawAndPass, card.ruleParameter);
                yield return StartCoroutine(MoveToPlayer(queue, nDrawCards));
            }
			else if (card.rule == Key.drawAndTurnNext) {
				NextPlayer();
				SetGameState(GameState.PenaltyDrawAndTurn, card.ruleParameter);
				yield return StartCoroutine(MoveToPlayer(queue, nDrawCards));
			}
			yield return new WaitForSeconds(.5f);
            StartCoroutine(EndOfRound(false));
            yield break;
        }

        // Установить гейм стейт
        requiredRank = card.rank;
        requiredSuit = card.suit;
        if (card.rule == Key.drawAndPassNext) {
            SetGameState(GameState.PenaltyDrawAndPass, card.ruleParameter);
            NextPlayer();
        }
        else if (card.rule == Key.drawAndTurnNext) {
            SetGameState(GameState.PenaltyDrawAndTurn, card.ruleParameter);
            NextPlayer();
        }
        else if (card.rule == Key.mustBeCovered && (ruleSet.reshuffleDeck || playPile.cards.Count > 0))
            SetGameState(GameState.PenaltyCover);
        else if (card.rule == Key.trump)
            SetGameState(GameState.OrderOfSuit);
        else if (card.rule == Key.skipNext) {
            requiredSuit = "N"; // требовать следующую карту любой масти
            SetGameState(GameState.PenaltySkip);
            NextPlayer();
        }
        else if (card.rule == Key.reverse) {
            isClockwise = !isClockwise;
            SetGameState(GameState.Normal);
            NextPlayer();
        }
		else if (card.rule == Key.cancelDraw) {
			nDrawCards = 0;
			SetGameState(GameState.Normal);
			NextPlayer();
		}
        else if (ruleSet.oneTurnSameRank || ruleSet.oneTurnMarriage)
            SetGameState(GameState.HadTurn);
        else {
            SetGameState(GameState.Normal);
            NextPlayer();
        }

        // сбросы
        if (card.anyNext) {
            // Applied after the rule branches, so it overrides the suit and rank set above.
            requiredRank = "X"; // "X" означает любая карта
            requiredSuit = "X";
        }
       
        NextTurn();
    }

    // отдельный GameTurn для требования карты определенной масти
    public void GameTurn(string suit) {
        // требование карты требуемой масти
        requiredSuit = suit;
        requiredRank = "N";
        SetGameState(GameState.OrderedSuit);
        NextPlayer();
        NextTurn();
    }

    /// <summary>
    /// Resolves a turn without a played card, by gameState: it applies draw penalties, ends skips
    /// and HadTurn, or draws a card when allowed. When no card can be drawn, it counts passes
    /// toward a drawn round.
    /// </summary>
    public IEnumerator GameTurn(bool isTimeout) {
        // ход на бездействие игрока (isTimeout = true), прибавление карты при сдачи или пасе (штрафы)

        if (gameState == GameState.PenaltyDrawAndPass) {
            // Draws all accumulated cards. After a DrawAndPass penalty the turn moves on; after
            // DrawAndTurn below, the same player keeps it.
            yield return StartCoroutine(MoveToPlayer(queue, nDrawCards));
            nDrawCards = 0;
            SetGameState(GameState.Normal);
            NextPlayer();
        }
        else if (gameState == GameState.PenaltyDrawAndTurn) {
            yield return StartCoroutine(MoveToPlayer(queue, nDrawCards));
            nDrawCards = 0;
            SetGameState(GameState.Normal);
        }
        else if (gameState == GameState.PenaltySkip) {
            // The skip card set the required suit to "N", so the suit is restored from the top
            // discard.
            requiredSuit = discardPile.cards[discardPile.cards.Count-1].suit;
            SetGameState(GameState.Normal);
            NextPlayer();
        }
        else if (gameState == GameState.HadTurn) {
            // этот игрок уже сходил картой, второй раз ходить не надо, т.к. выполняется правило ruleSet.oneTurnSameRank или  ruleSet.oneTurnMarriage
            SetGameState(GameState.Normal);
            NextPlayer();
        }
        else if (canTakeCard || gameState == GameState.PenaltyCover) {
            if (ruleSet.ifNoMove == 0) // независимо от canTakeCard
                canTakeCard = false;

            if (playPile.cards.Count == 0 && (discardPile.cards.Count == 1 || ! ruleSet.reshuffleDeck)) {
                // passCount is reset only by a played card or a new round. With 3 players, the 7th
                // consecutive pass exceeds 6 and ends the round as a draw with no winner.
                passCount++;
                if (passCount > players.Count * 2) { // что бы прошло через 2 хода
                    // ничья
                    lastGameWinner = null;
                    StartCoroutine(EndOfRound(false));
                    yield break;
                }
                NextPlayer(); // nodrawCard or block play
            }
            else { 
                yield return StartCoroutine(MoveToPlayer(queue, 1)); // это взятие карты по правилам при ifNoMove == 0 или 1
                if (ruleSet.ifNoMove == 2)
                    NextPlayer(); // если после сдачи карты нельзя ходить
                else if (isTimeout) { // бездействие игрока после взятия карты
                    // A timeout after drawing costs two more cards under ifNoMove 1, three in
                    // total, and the turn passes.
                    if (ruleSet.ifNoMove == 1) {
                        yield return StartCoroutine(MoveToPlayer(queue, 2));
                        SetGameState(GameState.Normal);
                        NextPlayer();
                        NextTurn();
                        yield break;
                    }
                    else {
                        // Under ifNoMove 0, canTakeCard is already false, so the rerun of
                        // GameTurn(false) normally reaches NextPlayer and NextTurn.
                        if (gameState == GameState.PenaltyCover) {
                            yield return StartCoroutine(MoveToPlayer(queue, 4));
                            SetGameState(GameState.Normal);
                        }
                        StartCoroutine(GameTurn(false));
                        yield break;
                    }
                }
            }
        }
        else NextPlayer();

        NextTurn();
    }

    public void PlayerTimeout() { // сдача или штраф для игрока, который не делал ход вовремя
        // During a trump's suit choice, a timed-out player is treated as ordering the suit of the
        // top discard.
        if (gameState == GameState.OrderOfSuit)
            GameTurn(discardPile.cards[discardPile.cards.Count-1].suit);
        else
            StartCoroutine(GameTurn(true));
    }

    public void RemovePlayerByTimeout() { // у игрока истекло время хода, он покинул стол
        // The flag is consumed by the next NextPlayer, which returns this player's hand to the
        // draw pile and removes the player.
        isRemoveLastPlayer = true;
        PlayerTimeout();
    }



    /// <summary>
    /// Runs after the card has left the hand, so an empty hand means the played card was the last
    /// one. A last mustBeCovered card does not end the round. In a two-player coverReturningTurn
    /// game, a last skipNext or drawAndPassNext card does not end it either.
    /// </summary>
    bool CheckEndOfRound(Card card) {
        if (queue.cards.Count == 0) { // последняя карта игрока, который ходит
            if (card.rule != Key.mustBeCovered && ! (isCoverReturningTurnCondition() && (card.rule == Key.skipNext || card.rule == Key.drawAndPassNext)))
                // конец раунда
                return true;
        }
        else if (ruleSet.lastTrumpsDiscardTogether && card.rule == Key.trump) { 
            // проверка на конец раунда если в руке игрока все карты мастевые
            bool isAllTrump = true;
            for (int i = 0; i < queue.cards.Count; i++) {
                if (queue.cards[i].rule != Key.trump) {
                    isAllTrump = false;
                    break;
                }
            }
            if (isAllTrump) 
                // конец раунда если у этого игрока остались все мастевые карты
                return true;
        }
        return false;
    }

    bool isCoverReturningTurnCondition() {
        // True only with exactly two players and coverReturningTurn enabled.
        if (ruleSet.coverReturningTurn && players.Count == 2)
            return true;
        return false;
    }



    public void SetGameState(GameState state) {
        // A pending lastCardPlayer turns a switch to Normal into a round end, and gameState keeps
        // its old value.
        if (lastCardPlayer != null && state == GameState.Normal) {
            StartCoroutine(EndOfRound(false));
        }
        else {
            gameState = state;
            // Entering PenaltyCover lets the player draw even if they have already drawn this
            // turn.
            if (gameState == GameState.PenaltyCover)
                canTakeCard = true;
        }
    }
    public void SetGameState(GameState state, int count) {
        // Adds rather than sets; two stacked draw-2 cards give nDrawCards 4.
        nDrawCards += count;
        SetGameState(state);
    }



    void NextPlayer() {// переключится на следующего игрока с условиями окончания раунда
        // Re-enables drawing for the player who takes over.
        canTakeCard = true;
        Player oldPlayer = queue;

        for (int i = 0; i < players.Count; i++)
            if (players[i] == queue) {
                if(isClockwise) {
                    // The index wraps at both ends: with 4 players, clockwise from index 3 goes to
                    // 0, and counter-clockwise from 0 goes to 3. If queue is not in players, it
                    // stays unchanged.
                    if (i == players.Count - 1)
                        queue = players[ 0 ];
                    else
                        queue = players[ i + 1 ];
                }
                else { // counter-clockwise
                    if (i == 0)
                        queue = players[ players.Count - 1 ];
                    else
                        queue = players[ i - 1 ];
                }
                break;
            }

        // проверка конца раунда
        if (queue == lastCardPlayer
            && gameState != GameState.PenaltyDrawAndPass && gameState != GameState.PenaltyDrawAndTurn) {
            StartCoroutine(EndOfRound(false));
            return;
        }

        // удаление игрока, покинувшего стол
        if (isRemoveLastPlayer) {
            while (oldPlayer.cards.Count > 0)
                oldPlayer.pile.Move(oldPlayer.cards[0], playPile);
            isRemoveLastPlayer = false;
            players.Remove(oldPlayer);
        }
    }

    /// <summary>
    /// Waits the configured pause, sets the end state according to the game type, and reports
    /// players, state and winner to the table.
    /// </summary>
    public IEnumerator EndOfRound(bool isLastOppLeaveGame) {
        yield return new WaitForSeconds(Settings.PauseTime());

        if (isLastOppLeaveGame) {
            // выход со стола второго игрока
            SetGameState(GameState.EndOfGameOppLeave);
        }
        else if (ruleSet.gameType == 0) { // игра на счет колоды
            // A deck game scores offline as one point for the round winner and zero for everyone
            // else; online it ends the game at once.
            if (isSingle) { // Offline
                for (int i = 0; i < players.Count; i++)
                    if (players[i] == lastGameWinner) {
                        players[i].roundScore = 1;
                        players[i].score++;
                    }
                    else
                        players[i].roundScore = 0;
                SetGameState(GameState.EndOfRound);
            }
            else // Online
                SetGameState(GameState.EndOfGame);
        }
        else { // игра на очки
            // Every point mode first scores every hand with CountScore.
            for (int i = 0; i < players.Count; i++)
                CountScore(players[i]);
            // конец очковой игры:
            if (ruleSet.gameType == 3) { // раунды
                if (round == ruleSet.rounds) 
                    // конец игры
                    SetGameState(GameState.EndOfGame);
                else
                    // следующий раунд
                    SetGameState(GameState.EndOfRound);
            }
            else if (ruleSet.gameType == 1) { // ставка очков
                // Example with a winner: roundScores of -20 for the winner and 15 and 30 for the
                // others give a bet of 25, or 50 when the last discard is a trump and doubling is
                // on.
                int bet = 0;
                // если lastGameWinner нет - он меняется
                if (lastGameWinner != null) {
                    foreach (Player player in players)
                        bet += player.roundScore;
                    if (ruleSet.doubleIfLastCardTrump && GetLastDiscardCard() != null && GetLastDiscardCard().rule == Key.trump)
                        bet *= 2;
                }
                else {	// будет сравнивать и добавлять roundScore
                    // After a draw, the lowest roundScore wins, and ties keep the earlier seat.
                    // Scores of 10, 25 and 40 make the first player the winner, with a bet of 15 +
                    // 30 = 45.
                    lastGameWinner = players[0];
                    for (int i = 1; i < players.Count; i++)
                        if (players[i].roundScore < lastGameWinner.roundScore)
                            lastGameWinner = players[ i ];
                    foreach (Player player in players)
                        if (player != lastGameWinner)
                            bet += player.roundScore - lastGameWinner.roundScore;
                }
                lastGameWinner.roundScore = bet;
                lastGameWinner.score += bet;

                if (lastGameWinner.score >= ruleSet.score)
                    SetGameState(GameState.EndOfGame);
                else
                    SetGameState(GameState.EndOfRound);
            }
            else if (ruleSet.gameType == 2) { // пулька
                // удаление проигравших
                List<Player> tempPlayers = new List<Player>(players);
                // Iterating backward keeps the remaining indexes valid while RemoveAt shifts the
                // list.
                for (int i = players.Count - 1; i >= 0; i--)
                    if (players[i].isGameOver)
                        players.RemoveAt(i);

                if (players.Count <= 1)
                    SetGameState(GameState.EndOfGame);
                else
                    SetGameState(GameState.EndOfRound);

                table.EndRound(tempPlayers, gameState, lastGameWinner);
                yield break;
            }
        }

        table.EndRound(players, gameState, lastGameWinner);
    }

    /// <summary>
    /// Returns null for an empty discard pile instead of throwing.
    /// </summary>
    private Card GetLastDiscardCard() {
        return discardPile.cards.Count > 0 && discardPile.cards[discardPile.cards.Count - 1] != null
            ? discardPile.cards[discardPile.cards.Count - 1]
            : null;
    }

    /// <summary>
    /// Sets the player's roundScore for one round. The round winner gets minus the last discard's
    /// scoreIfLastCard, for example -20. A single card carrying scoreIfRemainCard gives its
    /// parameter. A hand made entirely of scoreIfRemainCards cards gives the sum of their
    /// parameters. Any other hand gives the sum of card points, and an empty hand gives 0.
    /// </summary>
    public void CountScore(Player player) {
        List<Card> cards = player.cards;
        int playerScore = 0;
        Card lastDiscardCard = GetLastDiscardCard();

        if (lastGameWinner == player && lastDiscardCard != null) {
            playerScore = -lastDiscardCard.scoreIfLastCard;
            if (ruleSet.lastTrumpsDiscardTogether)
                for (int i = 0; i < cards.Count; i++)
                    playerScore -= cards[i].scoreIfLastCard;
        }
        else if (cards.Count == 1 && cards[0].scoreRule == Key.scoreIfRemainCard)
            playerScore = cards[0].scoreRuleParameter;
        else {
            bool isCompleteHandByPenalty = true;
            for (int i = 0; i < cards.Count; i++) {
                if (cards[i].scoreRule == Key.scoreIfRemainCards)
                    playerScore += cards[i].scoreRuleParameter;
                else {
                    isCompleteHandByPenalty = false;
                    break;
                }	
            }
            if (! isCompleteHandByPenalty) { // счет карт
                playerScore = 0;
                for (int i = 0; i < cards.Count; i++)
                    playerScore += cards[i].point;
            }
        } 
        player.roundScore = playerScore;
        // gameType 1 adds nothing here; EndOfRound adds the bet to the winner instead.
        if (ruleSet.gameType == 2 || ruleSet.gameType == 3)
            player.score += playerScore;

        // With a limit of 101, a score of exactly 100 or -100 is reset to 0.
        if (ruleSet.gameType == 2 && ruleSet.zeroingScore 
            && Mathf.Abs(player.score) == ruleSet.score - 1) {
            player.wasScoreReset = true;
            player.score = 0;
        }
        else
            player.wasScoreReset = false;
        // && binds tighter than ||, so a player who left is out in every game type.
        if (ruleSet.gameType == 2 && player.score >= ruleSet.score || player.isLeave)
            // если превышен предел очков - игрок выбывает из игры
            player.isGameOver = true;
    }

    #region Deck
    /// <summary>
    /// deckSise 0 or 3 gives 32 cards per deck, 1 or 4 gives 36, and any other value gives 52.
    /// Values of 3 and above add a second copy of every card. With four entries in Const.SUITS,
    /// deckSise 4 yields 9 ranks × 4 suits × 2 = 72 cards, or 76 with jokers.
    /// </summary>
    void CreateDeck() {
        deck = new List<Card>();

        int stackSize;
        if (ruleSet.deckSise == 0 || ruleSet.deckSise == 3)
            stackSize = 32;
        else if (ruleSet.deckSise == 1 || ruleSet.deckSise == 4)
            stackSize = 36;
        else 
            stackSize = 52;

        bool isTwoDecks = false;
        if (ruleSet.deckSise >= 3)
            isTwoDecks = true;

		for (int rank = 0; rank < stackSize/4; rank++)
			foreach (string suit in Const.SUITS) {
            // The id is the current count, so each card's id equals its position in deck.
            deck.Add(CreateCard(deck.Count, rank, suit));
            if (isTwoDecks)
               deck.Add(CreateCard(deck.Count, rank, suit));
        }

        if (ruleSet.isJokers) {
            // Jokers use rank index 13 and the suits "R" and "B", regardless of stackSize.
            deck.Add(CreateCard(deck.Count, 13, "R"));
            deck.Add(CreateCard(deck.Count, 13, "B"));
            if (isTwoDecks) {
                deck.Add(CreateCard(deck.Count, 13, "R"));
                deck.Add(CreateCard(deck.Count, 13, "B"));
            }
        }
    }
    #endregion
    #region Card
    
	/// <summary>
	/// Builds one card. Its base points come from its rank. Score and special rules apply when an
	/// entry names either rank plus suit or rank plus "X" for any suit, and a later matching entry
	/// overwrites an earlier one. The bot's play priority is then derived from the rule and the
	/// points.
	/// </summary>
	Card CreateCard(int id, int rankNo, string suit) {
		Card card = new Card();

        string rank = Const.RANKS[rankNo];
        // значения карт
        int point;
        // The ten rank "T" is fixed at 10 and digit ranks are parsed, so "7" gives 7.
        if (rank == "A")
            point = ruleSet.costA;
        else if (rank == "K")
            point = ruleSet.costK;
        else if (rank == "Q")
            point = ruleSet.costQ;
        else if (rank == "J")
            point = ruleSet.costJ;
        else if (rank == "T")
            point = 10;
        else if (rank == "W") // joker
            point = ruleSet.costJoker;
        else 
            point = int.Parse(rank);

        foreach (SpecialCard scoreCard in ruleSet.scoreCards)
            if (scoreCard.card == rank + suit || scoreCard.card == rank + "X") {
                if (scoreCard.rule == Key.scoreCard) // для подсчета
                    point = scoreCard.parameter; 
                else if (scoreCard.rule == Key.subtractIfLastCard)
                    card.scoreIfLastCard = scoreCard.parameter;
                else {
                    card.scoreRule = scoreCard.rule;
                    card.scoreRuleParameter = scoreCard.parameter;
                }
            }

        foreach (SpecialCard spCard in ruleSet.specialCards)
            if (spCard.card == rank + suit || spCard.card == rank + "X") {
                if (spCard.rule == Key.anyNext)
                    card.anyNext = true;
                else if (spCard.rule == Key.wildcard)
                    card.wildcard = true;
                else {
                    card.rule = spCard.rule;
                    card.ruleParameter = spCard.parameter;
                }
            }
			
        // приоритет карты (для очередности побития карт бота)
        float priority = point + 4;
        if (card.rule != string.Empty) {
            if (card.rule == Key.trump)
				priority =  1 + (-card.scoreIfLastCard)/100f ;
            else if (card.rule == Key.cancelDraw) // Отменяет последствия штрафных карт, приоритет самый нижний
                priority =  2;
            else if (card.wildcard) // меняет масть, приоритет выше чем для мастевой
                priority =  3;
            else if (card.rule == Key.skipNext) // след. игрок пропускает ход, приоритет выше
                priority =  3 + point;
            else if (card.rule == Key.drawAndPassNext || card.rule == Key.drawAndTurnNext || card.rule == Key.drawPrevious) // при невозможности побиения добавляет очень много карт к взятию
                priority = 3 * card.ruleParameter + point + 10; // очень высокий приоритет
        }

        card.Set(id, rank, suit, point, priority);
        return card;
    }
    #endregion
}
