using System.Collections.Generic;

/// <summary>
/// The rules a game type starts with (RuleControl stores them when the type has no saved rules)
/// and the rules of the master server's two default tables. Each call builds a new RuleSet whose
/// lists are never null, so callers may change it freely.
///   0  counts won rounds: 32 cards, 7 draw two (stackable), 8 skip, 9 reverse, J calls a suit
///   1  a score bet: 52 cards, 2 draw two (stackable), Q skip, A reverse, 8 calls a suit and
///      scores 50
///   2  elimination at 101: 36 cards, 6 must be covered, 7 draw two, A skip, K♠ draw four,
///      Q calls a suit (20 off when finishing with it, 40 for Q♠)
///   3  five rounds, lowest total wins: 52 cards and jokers, 2 draw two then play, 3 previous
///      player draws, 5 cancels a draw, 8 calls a suit, A skip, jokers play on anything and
///      anything may follow them
///   20, 21  the server's default tables: game type 2's rules for up to four players; 21 also
///      has coverReturningTurn (the lobby names it lb_defaultold, 20 lb_default)
/// Any other type gives game type 1's rules.
/// </summary>
public static class DefaultRules
{
    public const int DEFAULT_TABLE = 20;
    public const int DEFAULT_TABLE_OLD = 21;

    public static RuleSet Get(int type)
    {
        switch (type)
        {
            case 0:
                return GameType0();
            case 2:
                return GameType2();
            case 3:
                return GameType3();
            case DEFAULT_TABLE:
            case DEFAULT_TABLE_OLD:
                RuleSet ruleSet = GameType2();
                ruleSet.nPlayers = 4;
                ruleSet.coverReturningTurn = type == DEFAULT_TABLE_OLD;
                return ruleSet;
            default:
                return GameType1();
        }
    }

    /// <summary>
    /// What every type shares: plain play, default card costs, no special cards.
    /// </summary>
    static RuleSet Base(int gameType)
    {
        RuleSet ruleSet = new RuleSet();
        ruleSet.gameType = gameType;
        ruleSet.playUntilOneLoser = false;
        ruleSet.score = 101;
        ruleSet.rounds = 5;
        ruleSet.nPlayers = 3;
        ruleSet.deckSise = 1;
        ruleSet.isJokers = false;
        ruleSet.nDealCards = 5;
        ruleSet.firstCard = 1;
        ruleSet.ifNoMove = 0;
        ruleSet.reshuffleDeck = true;

        ruleSet.specialCards = new List<SpecialCard>();
        ruleSet.costJoker = 20;
        ruleSet.costA = Const.costA;
        ruleSet.costK = Const.costK;
        ruleSet.costQ = Const.costQ;
        ruleSet.costJ = Const.costJ;
        ruleSet.scoreCards = new List<SpecialCard>();
        return ruleSet;
    }

    static RuleSet GameType0()
    {
        RuleSet ruleSet = Base(0);
        ruleSet.deckSise = 0;
        ruleSet.nDealCards = 5;
        ruleSet.stackDraw = true;
        ruleSet.denyReorder = true;

        ruleSet.specialCards.Add(new SpecialCard(Key.drawAndPassNext, "7X", 2));
        ruleSet.specialCards.Add(new SpecialCard(Key.skipNext, "8X"));
        ruleSet.specialCards.Add(new SpecialCard(Key.reverse, "9X"));
        ruleSet.specialCards.Add(new SpecialCard(Key.trump, "JX"));
        return ruleSet;
    }

    static RuleSet GameType1()
    {
        RuleSet ruleSet = Base(1);
        ruleSet.score = 200;
        ruleSet.nPlayers = 2;
        ruleSet.deckSise = 2;
        ruleSet.nDealCards = 7;
        ruleSet.ifNoMove = 1;
        ruleSet.stackDraw = true;
        ruleSet.doubleIfLastCardTrump = true;
        ruleSet.costJoker = 50;
        ruleSet.costA = 1;
        ruleSet.costK = 10;
        ruleSet.costQ = 10;
        ruleSet.costJ = 10;

        ruleSet.specialCards.Add(new SpecialCard(Key.drawAndPassNext, "2X", 2));
        ruleSet.specialCards.Add(new SpecialCard(Key.skipNext, "QX"));
        ruleSet.specialCards.Add(new SpecialCard(Key.reverse, "AX"));
        ruleSet.specialCards.Add(new SpecialCard(Key.trump, "8X"));

        ruleSet.scoreCards.Add(new SpecialCard(Key.scoreCard, "8X", 50));
        return ruleSet;
    }

    /// <summary>
    /// Holds what ListedTableControl.isDefaultForShow looks for (7 draw two, 6 must be covered,
    /// Q calls a suit, no other value for 9), so the default tables show for these rules.
    /// </summary>
    static RuleSet GameType2()
    {
        RuleSet ruleSet = Base(2);
        ruleSet.score = 101;
        ruleSet.deckSise = 1;
        ruleSet.nDealCards = 4;
        ruleSet.firstCard = 0;
        ruleSet.ifNoMove = 0;
        ruleSet.lastTrumpsDiscardTogether = true;
        ruleSet.zeroingScore = true;

        ruleSet.specialCards.Add(new SpecialCard(Key.mustBeCovered, "6X"));
        ruleSet.specialCards.Add(new SpecialCard(Key.drawAndPassNext, "7X", 2));
        ruleSet.specialCards.Add(new SpecialCard(Key.skipNext, "AX"));
        ruleSet.specialCards.Add(new SpecialCard(Key.drawAndPassNext, "KS", 4));
        ruleSet.specialCards.Add(new SpecialCard(Key.trump, "QX"));

        ruleSet.scoreCards.Add(new SpecialCard(Key.subtractIfLastCard, "QX", 20));
        ruleSet.scoreCards.Add(new SpecialCard(Key.subtractIfLastCard, "QS", 40));
        return ruleSet;
    }

    static RuleSet GameType3()
    {
        RuleSet ruleSet = Base(3);
        ruleSet.rounds = 5;
        ruleSet.nPlayers = 4;
        ruleSet.deckSise = 2;
        ruleSet.isJokers = true;
        ruleSet.nDealCards = 7;
        ruleSet.firstCard = 2;
        ruleSet.ifNoMove = 1;
        ruleSet.costJoker = 25;

        ruleSet.specialCards.Add(new SpecialCard(Key.drawAndTurnNext, "2X", 2));
        ruleSet.specialCards.Add(new SpecialCard(Key.drawPrevious, "3X", 1));
        ruleSet.specialCards.Add(new SpecialCard(Key.cancelDraw, "5X"));
        ruleSet.specialCards.Add(new SpecialCard(Key.trump, "8X"));
        ruleSet.specialCards.Add(new SpecialCard(Key.skipNext, "AX"));
        ruleSet.specialCards.Add(new SpecialCard(Key.wildcard, "WX"));
        ruleSet.specialCards.Add(new SpecialCard(Key.anyNext, "WX"));

        ruleSet.scoreCards.Add(new SpecialCard(Key.scoreCard, "8X", 25));
        ruleSet.scoreCards.Add(new SpecialCard(Key.subtractIfLastCard, "8X", 10));
        ruleSet.scoreCards.Add(new SpecialCard(Key.scoreIfRemainCard, "AX", 25));
        ruleSet.scoreCards.Add(new SpecialCard(Key.scoreIfRemainCards, "2X", 15));
        return ruleSet;
    }
}
