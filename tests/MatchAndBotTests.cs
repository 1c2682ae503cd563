/*
 * Checks card matching and bot choices against a bare SingleTable that no scene builds. The
 * constructor runs before every test, so each test starts from a fresh loop, a new PlayerPrefs
 * folder, RecordingTable.Rules(0) and four empty hands with a human player in seat 0. Helper C
 * makes a card from a two-character index. M sets the table's state and asks isCardMatch whether
 * that card may follow a top card. Turn asks a new Bot for its play. Rule flags and PlayerPrefs
 * set in one test therefore do not reach the next.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameState;

/// <summary>Table.isCardMatch in each game state, and the card and the suit the bot picks.</summary>
public class MatchAndBotTests
{
    SingleTable t;

    public MatchAndBotTests()
    {
        // Reset comes first so the GameObjects below live in the fresh engine and PlayerPrefs
        // reads such as Key.difficulty use the new folder.
        EngineLoop.Reset(Kit.NewData());
        t = new GameObject("Table").AddComponent<SingleTable>();
        // Rules(0) clears special and score cards, so any card rule a test needs is put on the
        // card itself through C's rule argument.
        t.ruleSet = RecordingTable.Rules(0);
        t.hands = new Hand[4];
        // Four hands are needed because the bot tests mark suits called by other seats through
        // lastCardSuit on hands 1 and 2.
        for (int i = 0; i < 4; i++)
            t.hands[i] = new GameObject("Hand" + i).AddComponent<Hand>();
        // Only seat 0 gets a Player; the score-game test adds to this player's cards so the bot
        // can weigh what the human holds.
        t.hands[0].player = new Player(3, "human", null);
    }

    /// <summary>
    /// The first character of index is passed as the rank and the second as the suit. Every card
    /// gets id 0, so tests tell cards apart by index. value is the figure the bot ranks cards by:
    /// C("QH", 30f, Key.trump) is worth 30.
    /// </summary>
    static Card C(string index, float value = 0f, string rule = "", bool wildcard = false)
    {
        Card card = new Card();
        card.Set(0, index.Substring(0, 1), index.Substring(1, 1), 0, value);
        card.rule = rule;
        card.wildcard = wildcard;
        return card;
    }

    /// <summary>Whether the card may go on top (rank + suit) in the state.</summary>
    bool M(GameState state, string card, string top, string rule = "", bool wildcard = false)
    {
        t.gameState = state;
        // The top string is split the other way round for isCardMatch, suit before rank: "5S"
        // passes "S" and then "5".
        return t.isCardMatch(C(card, 0f, rule, wildcard), 0, top.Substring(1, 1), top.Substring(0, 1));
    }

    [Fact]
    public void NormalPlayMatchesSuitRankAnyTrumpAndWildcard()
    {
        Assert.True(M(Normal, "9S", "5S"));
        Assert.True(M(Normal, "9S", "9H"));
        // A top of "XX" is expected to accept any card.
        Assert.True(M(Normal, "9S", "XX"));
        Assert.True(M(Normal, "QH", "5S", Key.trump));
        Assert.True(M(Normal, "3H", "5S", "", true));
        Assert.False(M(Normal, "9S", "5H"));
        // PenaltyCover accepts a same-rank card but not a plain one, and OrderOfSuit refuses even
        // a card of the same suit.
        Assert.True(M(PenaltyCover, "9S", "9H"));
        Assert.False(M(PenaltyCover, "9S", "5H"));
        Assert.False(M(OrderOfSuit, "9S", "5S"));
    }

    [Fact]
    public void JokersMatchAnySuitOrTheirColourWithColorJokers()
    {
        // Without colorJokers a joker goes on any card and any card goes on it. With the flag, WB
        // goes on C but not H, WR goes on D but not S, and the same pairs hold with the joker on
        // top.
        Assert.True(M(Normal, "WR", "5S"));
        Assert.True(M(Normal, "9S", "WR"));
        t.ruleSet.colorJokers = true;
        Assert.True(M(Normal, "WB", "5C"));
        Assert.False(M(Normal, "WB", "5H"));
        Assert.True(M(Normal, "WR", "5D"));
        Assert.False(M(Normal, "WR", "5S"));
        Assert.True(M(Normal, "9C", "WB"));
        Assert.False(M(Normal, "9H", "WB"));
    }

    [Fact]
    public void OrderedSuitTakesTheSuitWildcardOrTrumpUnlessReorderIsDenied()
    {
        // In OrderedSuit only the suit, a wildcard or a trump counts: 9H follows NH, but 9S is
        // refused on 9H despite the equal rank.
        Assert.True(M(OrderedSuit, "9H", "NH"));
        Assert.False(M(OrderedSuit, "9S", "9H"));
        Assert.True(M(OrderedSuit, "QS", "NH", Key.trump));
        Assert.True(M(OrderedSuit, "3S", "NH", "", true));
        // denyReorder takes away the trump exception; wildcards are not checked again after it.
        t.ruleSet.denyReorder = true;
        Assert.False(M(OrderedSuit, "QS", "NH", Key.trump));
    }

    [Fact]
    public void SecondCardOfATurnNeedsSameRankOrMarriage()
    {
        // A second card in one turn is refused by default. oneTurnSameRank allows only an equal
        // rank. oneTurnMarriage allows a Q and K of one suit in either order, but not across suits
        // and not with a J.
        Assert.False(M(HadTurn, "9H", "9S"));
        t.ruleSet.oneTurnSameRank = true;
        Assert.True(M(HadTurn, "9H", "9S"));
        Assert.False(M(HadTurn, "5S", "9S"));
        t.ruleSet.oneTurnSameRank = false;
        t.ruleSet.oneTurnMarriage = true;
        Assert.True(M(HadTurn, "QS", "KS"));
        Assert.True(M(HadTurn, "KS", "QS"));
        Assert.False(M(HadTurn, "QH", "KS"));
        Assert.False(M(HadTurn, "JS", "KS"));
    }

    [Fact]
    public void PenaltiesTakeOnlyStackingOrCancellingCards()
    {
        // Without stacking flags a penalty state refuses a card that carries the same penalty
        // rule, while Key.cancelDraw is accepted on both draw penalties whatever its rank and
        // suit. With stackSkip and stackDraw, a same-rule card stacks by rank (7H on 7S) or suit
        // (7H on KH) but not on KS, and plain cards stay refused.
        Assert.False(M(PenaltySkip, "AH", "AS", Key.skipNext));
        Assert.False(M(PenaltyDrawAndPass, "7H", "7S", Key.drawAndPassNext));
        Assert.True(M(PenaltyDrawAndPass, "5D", "7S", Key.cancelDraw));
        Assert.True(M(PenaltyDrawAndTurn, "5D", "2S", Key.cancelDraw));
        Assert.False(M(PenaltyDrawAndTurn, "2H", "2S", Key.drawAndTurnNext));
        Assert.False(M(PenaltyDrawAndPass, "9S", "7S"));
        t.ruleSet.stackSkip = true;
        t.ruleSet.stackDraw = true;
        Assert.True(M(PenaltySkip, "AH", "AS", Key.skipNext));
        Assert.False(M(PenaltySkip, "9S", "AS"));
        Assert.True(M(PenaltyDrawAndPass, "7H", "7S", Key.drawAndPassNext));
        Assert.True(M(PenaltyDrawAndPass, "7H", "KH", Key.drawAndPassNext));
        Assert.False(M(PenaltyDrawAndPass, "7H", "KS", Key.drawAndPassNext));
    }

    string Turn(List<Card> hand, string top)
    {
        // Forcing Normal stops a state left by an earlier M call from changing the bot's options.
        t.gameState = Normal;
        Card card = new Bot().Turn(hand, top.Substring(1, 1), top.Substring(0, 1), t);
        return card == null ? null : card.index;
    }

    [Fact]
    public void BotPlaysTheDearestMatchingCardAvoidingCalledSuits()
    {
        // Against 5S only KS (8) and 7S (11) match, and the bot takes 7S, the higher value.
        // Nothing matches 5D, and an empty hand gives null.
        List<Card> hand = new List<Card> { C("KS", 8f), C("AH", 15f), C("7S", 11f), C("9H", 13f) };
        Assert.Equal("7S", Turn(hand, "5S"));
        Assert.Null(Turn(hand, "5D"));
        Assert.Null(Turn(new List<Card>(), "XX"));
        hand = new List<Card> { C("TS", 14f), C("9H", 13f) };
        Assert.Equal("TS", Turn(hand, "9S"));
        // Once hand 2 has called S, the bot passes over TS (14) and plays 9H by rank.
        t.hands[2].lastCardSuit = "S";
        Assert.Equal("9H", Turn(hand, "9S"));
    }

    [Fact]
    public void BotPlaysACoverCardItCanCoverAndFeedsTheHumanWhenEasy()
    {
        // A Key.mustBeCovered card is held back until another card can follow it: with only 9H
        // beside it, 6S is refused; adding 6H, of the same rank, makes 6S the choice.
        List<Card> hand = new List<Card> { C("6S", 10f, Key.mustBeCovered), C("9H", 13f) };
        Assert.Equal("9H", Turn(hand, "9S"));
        hand.Add(C("6H", 10f));
        Assert.Equal("6S", Turn(hand, "9S"));

        // A score game below difficulty 2: a card the human can follow is worth more.
        t.ruleSet.gameType = 1;
        // With 5H in the human's hand and difficulty unset, 9H (13) beats TS (14). Setting
        // difficulty 2 makes the bot go back to TS.
        t.hands[0].player.cards.Add(C("5H"));
        hand = new List<Card> { C("TS", 14f), C("9H", 13f) };
        Assert.Equal("9H", Turn(hand, "9S"));
        PlayerPrefs.SetInt(Key.difficulty, 2);
        Assert.Equal("TS", Turn(hand, "9S"));
    }

    [Fact]
    public void BotNamesTheSuitOfItsDearestNonTrumpCardButNotACalledOne()
    {
        // SelectSuit passes over the Key.trump card even though it is worth 30 and names D from TD
        // (14) over S from 9S (13).
        List<Card> hand = new List<Card> { C("9S", 13f), C("TD", 14f), C("QH", 30f, Key.trump) };
        List<Card> none = new List<Card>();
        Assert.Equal("D", new Bot().SelectSuit(hand, t.ruleSet, none, t));
        // After hand 1 has called D, the test checks only that D is not named again.
        t.hands[1].lastCardSuit = "D";
        Assert.NotEqual("D", new Bot().SelectSuit(hand, t.ruleSet, none, t));
        // An empty hand gives H, and once H is called it gives S.
        Assert.Equal("H", new Bot().SelectSuit(none, t.ruleSet, none, t));
        t.hands[1].lastCardSuit = "H";
        Assert.Equal("S", new Bot().SelectSuit(none, t.ruleSet, none, t));
    }
}
