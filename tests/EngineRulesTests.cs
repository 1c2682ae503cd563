/*
 * Drives GameEngine rule by rule through RecordingTable: each test builds a RuleSet with special
 * or score card entries and a tweak, deals fixed hands, then plays, passes or times out and checks
 * the recorded states, moves, scores and round ends. Hands hold card indexes, rank then suit, one
 * string per seat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameState;

/// <summary>GameEngine through a recording ITable: deck, deal, special cards, round end, scoring, passes.</summary>
public class EngineRulesTests
{
    /// <summary>
    /// A pattern ending in X covers every suit, as 7X acts for both 7S and 7H below, while KS names
    /// one card; n carries the rule's number, such as cards to draw or points.
    /// </summary>
    static SpecialCard S(string rule, string card, int n = -1)
    {
        return new SpecialCard(rule, card, n);
    }

    /// <summary>
    /// Specials are added before the tweak runs, so a tweak sees them; a null tweak leaves the base
    /// rules.
    /// </summary>
    static RuleSet Rules(int type, Action<RuleSet> set, params SpecialCard[] specials)
    {
        RuleSet r = RecordingTable.Rules(type);
        r.specialCards.AddRange(specials);
        set?.Invoke(r);
        return r;
    }

    /// <summary>A started game of three (or nPlayers) with the given hands dealt, seat 0 to move.</summary>
    static RecordingTable Game(RuleSet r, params string[] hands)
    {
        // True only for type 0, giving single play; a type 0 Start without it ends the game with
        // its first round, as the round-end test shows.
        RecordingTable t = RecordingTable.Start(r, hands.Length, r.gameType == 0);
        t.Deal(hands);
        return t;
    }

    static List<Card> Deck(RuleSet r)
    {
        RecordingTable t = new RecordingTable();
        List<Player> players = new List<Player> { new Player(3, "a", t), new Player(4, "b", t) };
        new GameObject().AddComponent<GameEngine>().StartGame(players, r, t, false, false);
        return t.deck;
    }

    /// <summary>
    /// Gives null when no card has the index, which proves a rank absent, and the first match where
    /// two decks hold duplicates.
    /// </summary>
    static Card Find(List<Card> cards, string index)
    {
        return cards.Find(c => c.index == index);
    }

    [Fact]
    public void DeckSizeFollowsDeckSiseTwoDecksAndJokers()
    {
        EngineLoop.Reset(Kit.NewData());
        // deckSise 0 gives 32 cards without the sixes; deckSise 1 with jokers gives 38, no fives
        // and one WB.
        List<Card> deck = Deck(Rules(1, r => r.deckSise = 0));
        Assert.Equal(32, deck.Count);
        Assert.Null(Find(deck, "6H"));

        deck = Deck(Rules(1, r => { r.deckSise = 1; r.isJokers = true; }));
        Assert.Equal(38, deck.Count);
        Assert.Null(Find(deck, "5H"));
        Assert.Single(deck, c => c.index == "WB");

        deck = Deck(Rules(1, null));
        Assert.Equal(52, deck.Count);

        // deckSise 4 with jokers gives 76, twice 38: 6S and WB appear twice and ids still run 0 to
        // 75 across both copies.
        deck = Deck(Rules(1, r => { r.deckSise = 4; r.isJokers = true; }));
        Assert.Equal(76, deck.Count);
        Assert.Equal(2, deck.FindAll(c => c.index == "6S").Count);
        Assert.Equal(2, deck.FindAll(c => c.index == "WB").Count);
        Assert.Equal(Enumerable.Range(0, 76), deck.Select(c => c.id));
    }

    [Fact]
    public void CardsTakeTheirRulesExactEntriesLastAndABotPriorityByRule()
    {
        EngineLoop.Reset(Kit.NewData());
        RuleSet r = Rules(2, x => x.isJokers = true, S(Key.drawAndPassNext, "7X", 2), S(Key.skipNext, "AX"), S(Key.trump, "QX"),
            S(Key.cancelDraw, "5X"), S(Key.drawAndPassNext, "KS", 4), S(Key.wildcard, "WX"));
        r.scoreCards.AddRange(new[] { S(Key.subtractIfLastCard, "QX", 20), S(Key.subtractIfLastCard, "QS", 40) });
        List<Card> deck = Deck(r);
        Assert.Equal(new[] { 13f, 8f, 14f, 0.8f, 23f, 26f, 2f }, new[] { "9H", "KH", "AH", "QH", "7S", "KS", "5D" }.Select(i => Find(deck, i).value));
        // QS matches QX (20) and QS (40) and keeps 40, while QH gets 20: the exact entry, applied
        // last, wins.
        Assert.Equal(40, Find(deck, "QS").scoreIfLastCard);
        Assert.Equal(20, Find(deck, "QH").scoreIfLastCard);
        Assert.Equal(4, Find(deck, "KS").ruleParameter);
        Assert.True(Find(deck, "WR").wildcard);
        Assert.Equal(string.Empty, Find(deck, "WR").rule);
    }

    [Fact]
    public void DealGivesEachHandItsCardsAndTheFirstCardFollowsTheRule()
    {
        // firstCard 0 turns a stock card onto the discard pile: 52 − 3 × 5 − 1 = 36 stay in stock,
        // and the state takes its rank.
        RecordingTable t = RecordingTable.Start(Rules(1, r => r.firstCard = 0), 3);
        Player lead = t.engine.lastGameWinner;
        Assert.Equal(5, lead.cards.Count);
        Assert.Equal(52 - 15 - 1, t.engine.playPile.cards.Count);
        Assert.Equal(t.engine.discardPile.cards[0].rank, t.Last.rank);

        t = RecordingTable.Start(Rules(1, r => r.firstCard = 1), 3);
        lead = t.engine.lastGameWinner;
        // firstCard 1 takes the leader's last dealt card instead, leaving it 4; in a move, m[0] is
        // the source, m[1] the card id, m[2] the target.
        Assert.Equal(4, lead.cards.Count);
        int[] lastToLead = t.moves.FindLast(m => m[0] == Const.PLAY_PILE_ID && m[2] == lead.id);
        Assert.Equal(lastToLead[1], t.engine.discardPile.cards[0].id);

        t = RecordingTable.Start(Rules(1, null), 3);
        Assert.True(t.engine.players.TrueForAll(p => p.cards.Count == 5));
        Assert.Empty(t.engine.discardPile.cards);
        Assert.True(t.Last.active);
        Assert.Same(t.engine.lastGameWinner, t.Last.queue);
        Assert.Equal("XX", t.Last.suit + t.Last.rank);

        // 4 x 9 from 32 cards: the last seat gets what is left.
        t = RecordingTable.Start(Rules(1, r => { r.deckSise = 0; r.nDealCards = 9; }), 4);
        Assert.Equal(new[] { 9, 9, 9, 5 }, t.engine.players.ConvertAll(p => p.cards.Count).ToArray());
    }

    [Fact]
    public void DrawCardsPenaliseTheNextOrThePreviousSeatAndStack()
    {
        RecordingTable t = Game(Rules(1, null, S(Key.drawAndPassNext, "7X", 2)), "7S 4D", "5H", "6C");
        // n is the count before the play, so states[n] is the first state the play records: the
        // penalty as announced.
        int n = t.states.Count;
        t.Play("7S");
        Assert.False(t.states[n].active);
        Assert.Equal(PenaltyDrawAndPass, t.states[n].state);
        Assert.Equal(2, t.states[n].nDraw);
        // Seat 1 held one card and draws 2, giving 3, and loses its turn to seat 2.
        Assert.Equal(3, t.P(1).cards.Count);
        t.Is(2, Normal);
        Assert.Equal(0, t.Last.nDraw);

        t = Game(Rules(1, r => r.stackDraw = true, S(Key.drawAndPassNext, "7X", 2), S(Key.cancelDraw, "5X")), "7S 4D", "7H 4C", "5S 4H");
        t.Play("7S");
        // With stackDraw the penalty stays open for seat 1's own 7: 2 + 2 = 4 fall on seat 2,
        // whose 5S cancels them and passes the turn to seat 0.
        Assert.True(t.Last.active);
        t.Play("7H");
        t.Is(2, PenaltyDrawAndPass);
        Assert.Equal(4, t.Last.nDraw);
        t.Play("5S");
        t.Is(0, Normal);
        Assert.Equal(0, t.Last.nDraw);
        Assert.Single(t.P(2).cards);

        t = Game(Rules(1, null, S(Key.drawAndTurnNext, "2X", 2)), "2S 4D", "5H", "6C");
        t.Play("2S");
        t.Is(1, PenaltyDrawAndTurn);
        Assert.True(t.Last.active);
        // Under drawAndTurnNext the penalised seat draws on its pass, 1 + 2 = 3, and keeps the
        // turn.
        t.Pass();
        Assert.Equal(3, t.P(1).cards.Count);
        t.Is(1, Normal);

        // The seat before the first one in list order is the last one.
        t = Game(Rules(1, null, S(Key.drawPrevious, "3X", 1)), "3S 4D", "5H", "6C");
        t.Play("3S");
        // From seat 0 the previous seat is 2, which draws 1 to hold 2; seat 1 moves next.
        Assert.Equal(2, t.P(2).cards.Count);
        Assert.Single(t.P(1).cards);
        t.Is(1, Normal);
    }

    [Fact]
    public void SkipPassesOverTheNextSeatOrStacksAndReverseTurnsTheDirection()
    {
        RecordingTable t = Game(Rules(1, null, S(Key.skipNext, "AX")), "AS 4D", "5H", "6C");
        int n = t.states.Count;
        t.Play("AS");
        Assert.False(t.states[n].active);
        Assert.Equal(PenaltySkip, t.states[n].state);
        // While the skip is announced the suit reads N; afterwards the state shows the ace of
        // spades.
        Assert.Equal("N", t.states[n].suit);
        t.Is(2, Normal);
        Assert.Equal("SA", t.Last.suit + t.Last.rank);

        t = Game(Rules(1, r => r.stackSkip = true, S(Key.skipNext, "AX")), "AS 4D", "AH 5H", "6C");
        t.Play("AS");
        Assert.True(t.Last.active);
        t.Play("AH");
        t.Is(2, PenaltySkip);
        // Seat 1's ace sends the skip on to seat 2, whose pass takes it without a draw, so seat 0
        // follows on hearts.
        t.Pass();
        t.Is(0, Normal);
        Assert.Equal("H", t.Last.suit);
        Assert.Single(t.P(2).cards);

        t = Game(Rules(1, null, S(Key.reverse, "9X")), "9S 4D", "5H", "9H 6C");
        // A reverse from seat 0 makes seat 2 next; the second reverse restores clockwise order,
        // which from seat 2 wraps to seat 0.
        t.Play("9S");
        t.Is(2, Normal);
        Assert.False(t.Last.clockwise);
        t.Play("9H");
        t.Is(0, Normal);
        Assert.True(t.Last.clockwise);
    }

    [Fact]
    public void CoverTrumpAnyNextAndSameRankKeepOrFreeTheTurn()
    {
        RecordingTable t = Game(Rules(1, null, S(Key.mustBeCovered, "6X")), "6S 4D", "5H", "6C");
        t.Play("6S");
        t.Is(0, PenaltyCover);
        Assert.True(t.Last.canTake);

        // Nothing to draw and no reshuffle: the card need not be covered.
        t = Game(Rules(1, r => r.reshuffleDeck = false, S(Key.mustBeCovered, "6X")), "6S 4D", "5H", "6C");
        t.engine.playPile.cards.Clear();
        t.Play("6S");
        t.Is(1, Normal);

        t = Game(Rules(1, null, S(Key.trump, "QX")), "QS 4D", "5H", "6C");
        t.Play("QS");
        t.Is(0, OrderOfSuit);
        // Naming H through GameTurn gives seat 1 a state of suit H and rank N.
        t.engine.GameTurn("H");
        t.Is(1, OrderedSuit);
        Assert.Equal("HN", t.Last.suit + t.Last.rank);

        t = Game(Rules(1, r => r.isJokers = true, S(Key.anyNext, "WX")), "WR 4D", "5H", "6C");
        t.Play("WR");
        t.Is(1, Normal);
        Assert.Equal("XX", t.Last.suit + t.Last.rank);

        t = Game(Rules(1, r => r.oneTurnSameRank = true), "9S 9H 4D", "5H", "6C");
        t.Play("9S");
        t.Is(0, HadTurn);
        // After the first nine seat 0 stays on in HadTurn; its pass ends the turn without a draw.
        t.Pass();
        t.Is(1, Normal);
        Assert.Equal(2, t.P(0).cards.Count);
    }

    [Fact]
    public void LastCardEndsTheRoundUnlessItMustBeCoveredOrTheTurnReturns()
    {
        // Single play counts won rounds; online that game ends with its first round.
        RecordingTable t = Game(Rules(0, null), "KS", "5H 4H", "6C");
        t.Play("KS");
        Assert.Equal(1, t.ends);
        Assert.Same(t.P(0), t.endWinner);
        Assert.Equal(EndOfRound, t.endState);
        Assert.Equal(1, t.P(0).score);
        Assert.Equal(0, t.P(1).roundScore);
        t = RecordingTable.Start(Rules(0, null), 3);
        t.Deal("KS", "5H 4H", "6C");
        t.Play("KS");
        Assert.Equal(EndOfGame, t.endState);

        t = Game(Rules(1, null, S(Key.mustBeCovered, "6X")), "6S", "5H", "6C");
        t.Play("6S");
        Assert.Equal(0, t.ends);
        t.Is(0, PenaltyCover);

        t = Game(Rules(1, r => r.coverReturningTurn = true, S(Key.skipNext, "AX")), "AS", "5H");
        // With two seats the skip brings the turn back to seat 0, and coverReturningTurn keeps the
        // round open with seat 0, hand empty, to move.
        t.Play("AS");
        Assert.Equal(0, t.ends);
        t.Is(0, Normal);

        // A draw card as the last card: the next seat takes its cards, then the round ends.
        t = Game(Rules(1, null, S(Key.drawAndPassNext, "7X", 2)), "7S", "5H", "6C");
        t.Play("7S");
        Assert.Same(t.P(0), t.endWinner);
        Assert.Equal(3, t.P(1).cards.Count);

        // Only trumps left with lastTrumpsDiscardTogether: they go out together, each one's bonus off.
        RuleSet rules = Rules(2, r => r.lastTrumpsDiscardTogether = true, S(Key.trump, "QX"));
        rules.scoreCards.AddRange(new[] { S(Key.subtractIfLastCard, "QX", 20), S(Key.subtractIfLastCard, "QS", 40) });
        t = Game(rules, "QS QH", "5H", "6C");
        t.Play("QS");
        Assert.Same(t.P(0), t.endWinner);
        // QS subtracts 40 and QH 20 through QX, so the winner's round gives −60; seat 1's round
        // score is its 5H.
        Assert.Equal(-60, t.P(0).roundScore);
        Assert.Equal(5, t.P(1).roundScore);
    }

    [Fact]
    public void ScoreBetCollectsTheHandsAndDoublesOnATrump()
    {
        RuleSet r = Rules(1, x => { x.doubleIfLastCardTrump = true; x.score = 200; }, S(Key.trump, "8X"));
        r.scoreCards.Add(S(Key.scoreCard, "8X", 50));
        RecordingTable t = Game(r, "KS", "KD 3C", "8H");
        t.Play("KS");
        Assert.Equal(EndOfRound, t.endState);
        // The winner collects the others' hands: seat 1's 13 plus 50 for 8H under the score card
        // gives 63; losers' scores stay 0.
        Assert.Equal(63, t.P(0).roundScore);
        Assert.Equal(63, t.P(0).score);
        Assert.Equal(13, t.P(1).roundScore);
        Assert.Equal(0, t.P(1).score);

        r.score = 100;
        t = Game(r, "8S", "KD 3C", "8H");
        t.Play("8S");
        // 8S is a trump, so the same 63 doubles to 126, reaching the new target of 100 and ending
        // the game.
        Assert.Equal(126, t.P(0).score);
        Assert.Equal(EndOfGame, t.endState);
    }

    [Fact]
    public void EliminationAddsScoresZeroesOneBelowTheLimitAndRemovesLosers()
    {
        RuleSet r = Rules(2, x => { x.score = 101; x.zeroingScore = true; });
        RecordingTable t = Game(r, "KS", "TS", "TH 4H");
        Player p0 = t.P(0), p1 = t.P(1), p2 = t.P(2);
        p1.score = 90;
        p2.score = 95;
        t.Play("KS");
        // Seat 1's ten lifts 90 to 100, one below 101, so zeroingScore resets it; seat 2's 14
        // lifts 95 to 109, past the limit, so it leaves the players yet still counts among the
        // three at the round end.
        Assert.Equal(0, p1.score);
        Assert.True(p1.wasScoreReset);
        Assert.Equal(109, p2.score);
        Assert.True(p2.isGameOver);
        Assert.False(p1.isGameOver);
        Assert.Equal(new[] { p0, p1 }, t.engine.players);
        Assert.Equal(3, t.endPlayers.Count);
        Assert.Equal(EndOfRound, t.endState);

        t = Game(r, "KS", "TS", "TH 4H");
        t.P(1).score = 91;
        t.P(2).score = 95;
        t.Play("KS");
        // At 91 seat 1 reaches 101 and is out too; one player left ends the game.
        Assert.True(t.endPlayers[1].isGameOver);
        Assert.Single(t.engine.players);
        Assert.Equal(EndOfGame, t.endState);
    }

    [Fact]
    public void RoundsGameScoresRemainCardsAndEndsAfterTheLastRound()
    {
        RuleSet r = DefaultRules.Get(3);
        // With one round its end is the game's end; the expected scores come from type 3's
        // defaults.
        r.rounds = 1;
        RecordingTable t = Game(r, "8S", "AS", "2S 2H", "2D KS");
        t.Play("8S");
        Assert.Equal(new[] { -10, 25, 30, 6 }, t.engine.players.ConvertAll(p => p.score).ToArray());
        Assert.Equal(EndOfGame, t.endState);
    }

    [Fact]
    public void EmptyStockReshufflesTheDiscardOrCountsPassesToADraw()
    {
        RecordingTable t = Game(Rules(1, null), "4D", "5H", "6C");
        List<Card> stock = t.engine.playPile.cards;
        Card top = Find(stock, "QS");
        t.engine.discardPile.cards.AddRange(new[] { Find(stock, "JS"), Find(stock, "KS"), top });
        stock.Clear();
        // An empty stock makes the pass reshuffle all discards but the top: JS and KS become the
        // stock, seat 0 draws one, and QS goes aside through the temp pile.
        t.Pass();
        Assert.Equal(new[] { top }, t.engine.discardPile.cards);
        Assert.Single(t.engine.playPile.cards);
        Assert.Equal(2, t.P(0).cards.Count);
        Assert.Contains(t.moves, m => m[0] == Const.DISCARD_PILE_ID && m[1] == top.id && m[2] == Const.TEMP_PILE_ID);

        // Blocked: a played card restarts the count; more than 2 x 3 passes make a drawn round,
        // which the lowest hand wins, collecting what the others hold above it.
        t = Game(Rules(1, r => r.reshuffleDeck = false), "KD", "4C 3C", "9S 4H");
        t.engine.playPile.cards.Clear();
        // With no stock and no reshuffle each pass only hands the turn on: four passes from seat 0
        // reach seat 1, whose 4C restarts the count.
        for (int i = 0; i < 4; i++)
            t.Pass();
        t.Play("4C");
        for (int i = 0; i < 6; i++)
            t.Pass();
        Assert.Equal(0, t.ends);
        // The seventh pass draws the round: seat 1's 3C is the lowest hand and gains (10 − 3) for
        // KD plus (13 − 3) for 9S 4H, 17.
        t.Pass();
        Assert.Same(t.P(1), t.endWinner);
        Assert.Equal(17, t.P(1).score);
        Assert.Equal(EndOfRound, t.endState);
    }

    [Fact]
    public void PassesAndTimeoutsDrawByIfNoMove()
    {
        RecordingTable t = Game(Rules(1, null), "4D", "5H", "6C");
        // The first pass draws a card and keeps the turn with canTake now false; the second gives
        // the turn away without drawing.
        t.Pass();
        Assert.Equal(2, t.P(0).cards.Count);
        t.Is(0, Normal);
        Assert.False(t.Last.canTake);
        t.Pass();
        t.Is(1, Normal);
        Assert.Equal(2, t.P(0).cards.Count);

        t = Game(Rules(1, r => r.ifNoMove = 1), "4D", "5H", "6C");
        t.Timeout();
        // ifNoMove 1 makes a timeout cost three cards, 1 + 3 = 4, and the turn.
        Assert.Equal(4, t.P(0).cards.Count);
        t.Is(1, Normal);

        t = Game(Rules(1, r => r.ifNoMove = 2), "4D", "5H", "6C");
        t.Pass();
        Assert.Equal(2, t.P(0).cards.Count);
        t.Is(1, Normal);

        // A timeout on a card that must be covered: one card, four more, and the turn is gone.
        t = Game(Rules(1, null, S(Key.mustBeCovered, "6X")), "6S 4D", "5H", "6C");
        t.Play("6S");
        t.Timeout();
        Assert.Equal(6, t.P(0).cards.Count);
        t.Is(1, Normal);

        t = Game(Rules(1, null, S(Key.trump, "QX")), "QS 4D", "5H", "6C");
        t.Play("QS");
        t.Timeout();
        // A timeout while a suit is to be ordered leaves the trump's own suit, spades, for seat 1.
        t.Is(1, OrderedSuit);
        Assert.Equal("S", t.Last.suit);

        // A removed player's cards go back to the stock.
        t = Game(Rules(1, null), "4D 5D", "5H", "6C");
        Player gone = t.P(0);
        t.engine.RemovePlayerByTimeout();
        Kit.Run(3f);
        Assert.DoesNotContain(gone, t.engine.players);
        Assert.Empty(gone.cards);
        Assert.NotNull(Find(t.engine.playPile.cards, "4D"));
        t.Is(0, Normal);
    }
}
