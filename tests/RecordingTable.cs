/*
 * Implements ITable by storing each call GameEngine makes (the dealt pile, every move, every state
 * change and each round end) so tests can assert on them. Start resets the loop, seeds Random with
 * 7, makes players bound to this table and a GameEngine, and runs game time until the first
 * ChangeState or EndRound. Deal then rearranges cards directly in the engine's piles. Play, Pass
 * and Timeout each start one engine action and run three seconds of game time, so the calls it
 * causes are recorded before the next assertion.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>An ITable that records what GameEngine tells it, and drives that engine in game time.</summary>
public class RecordingTable : ITable
{
    /// <summary>
    /// The arguments of one ChangeState call.
    /// </summary>
    public class State
    {
        public bool active, canTake, clockwise;
        public Player queue;
        public GameState state;
        public int nDraw;
        public string suit, rank;
    }

    public GameEngine engine;
    public List<Card> deck;
    /// <summary>
    /// Each move as { source pile id, card id, target pile id }.
    /// </summary>
    public List<int[]> moves = new List<int[]>();
    public List<State> states = new List<State>();
    /// <summary>
    /// Counts EndRound calls; endPlayers, endState and endWinner hold the last call only.
    /// </summary>
    public int ends;
    public List<Player> endPlayers;
    public GameState endState;
    public Player endWinner;

    /// <summary>
    /// Throws while no state has been recorded.
    /// </summary>
    public State Last { get { return states[states.Count - 1]; } }

    public void StartRound(List<Card> playPile)
    {
        // A new list of the same Card objects: removals from the engine's pile do not change deck,
        // but changes to a card show in both.
        deck = new List<Card>(playPile);
    }

    public void Move(int sourcePileId, int cardId, int targetPileId)
    {
        moves.Add(new int[] { sourcePileId, cardId, targetPileId });
    }

    public void ChangeState(bool active, Player queue, GameState state, int nDraw, string suit, string rank, bool canTake, bool clockwise)
    {
        states.Add(new State { active = active, queue = queue, state = state, nDraw = nDraw, suit = suit, rank = rank, canTake = canTake, clockwise = clockwise });
    }

    public void EndRound(List<Player> players, GameState state, Player winner)
    {
        ends++;
        endPlayers = new List<Player>(players);
        endState = state;
        endWinner = winner;
    }

    /// <summary>Plain rules: 52 cards, 5 dealt, no first card, no special cards.</summary>
    public static RuleSet Rules(int gameType)
    {
        RuleSet r = DefaultRules.Get(gameType);
        r.deckSise = 2;
        r.isJokers = false;
        r.nDealCards = 5;
        r.firstCard = 2;
        r.ifNoMove = 0;
        r.reshuffleDeck = true;
        r.specialCards.Clear();
        r.scoreCards.Clear();
        // These flags are all switched off, so turns depend on plain matching rules.
        r.stackDraw = r.stackSkip = r.denyReorder = r.lastTrumpsDiscardTogether = r.zeroingScore = r.doubleIfLastCardTrump = false;
        return r;
    }

    /// <summary>A fresh loop and a started game, run until the first turn is offered.</summary>
    public static RecordingTable Start(RuleSet rules, int nPlayers, bool single = false)
    {
        EngineLoop.Reset(Kit.NewData());
        // A fixed seed makes each Start shuffle and deal the same way.
        Random.InitState(7);
        RecordingTable t = new RecordingTable();
        List<Player> players = new List<Player>();
        for (int i = 0; i < nPlayers; i++)
            players.Add(new Player(Const.PLAYER_ID_START_NUMBER + i, "P" + i, t));
        t.engine = new GameObject("Engine").AddComponent<GameEngine>();
        t.engine.StartGame(players, rules, t, false, single);
        // EndRound is also accepted in case the round ends before any turn is offered.
        Kit.Until(() => t.states.Count > 0 || t.ends > 0, 60f, "first turn");
        return t;
    }

    public Player P(int i)
    {
        return engine.players[i];
    }

    /// <summary>All cards back to the stock, then each seat gets the indices named; seat 0 moves.</summary>
    public void Deal(params string[] hands)
    {
        List<Card> pile = engine.playPile.cards;
        foreach (Player p in engine.players)
        {
            // Every hand and then the discard pile go back into the play pile, so every card is
            // available to Find below.
            pile.AddRange(p.cards);
            p.cards.Clear();
        }
        pile.AddRange(engine.discardPile.cards);
        engine.discardPile.cards.Clear();
        for (int i = 0; i < hands.Length; i++)
            foreach (string index in hands[i].Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
            {
                // An index not found gives null, and that null is still added to the hand.
                Card card = pile.Find(c => c.index == index);
                pile.Remove(card);
                P(i).cards.Add(card);
            }
        // The queue is set without any ChangeState call, so Last still shows the state from before
        // Deal.
        engine.queue = P(0);
    }

    /// <summary>Asserts the last state told: the seat to move and the game state.</summary>
    public void Is(int seat, GameState state)
    {
        Assert.Same(P(seat), Last.queue);
        Assert.Equal(state, Last.state);
    }

    public void Play(string index)
    {
        // Looks up the card in the hand of the current queue, so index must be held by the seat to
        // move.
        engine.StartCoroutine(engine.GameTurn(engine.queue.cards.Find(c => c.index == index)));
        Kit.Run(3f);
    }

    public void Pass()
    {
        engine.StartCoroutine(engine.GameTurn(false));
        Kit.Run(3f);
    }

    public void Timeout()
    {
        // Three seconds of game time follow, as with Play and Pass, so the engine's calls are
        // recorded.
        engine.PlayerTimeout();
        Kit.Run(3f);
    }
}
