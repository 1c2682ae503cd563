/*
 * Plain data for one game type's rules, serialized with JsonUtility by RuleControl; SpecialCard
 * pairs a rule key with a card string and an int parameter.
 */
using System.Collections.Generic;

[System.Serializable]
public class RuleSet
{
    //Main rules
    public int gameType;
    public bool playUntilOneLoser;
    /// <summary>
    /// Shared by the finalScore and finalScoreToWin inputs.
    /// </summary>
    public int score;
    public int rounds;
    /// <summary>
    /// RuleDropdown stores nPlayers as its option index + 2 and nDealCards as index + 3.
    /// </summary>
    public int nPlayers;
    public int deckSise;
    public bool isJokers;
    public int nDealCards;
    public int firstCard;
    public int ifNoMove;
    public bool reshuffleDeck;

    //Special rules
    public List<SpecialCard> specialCards;
    public bool stackSkip;
    public bool stackDraw;
    public bool coverReturningTurn;
    public bool oneTurnSameRank;
    public bool oneTurnMarriage;
    public bool denyReorder;
    public bool colorJokers;
    public bool lastTrumpsDiscardTogether;
    public int costJoker;
    public int costA;
    public int costK;
    public int costQ;
    public int costJ;
    public bool doubleIfLastCardTrump;
    public bool zeroingScore;
    public List<SpecialCard> scoreCards;
}

[System.Serializable]
public class SpecialCard
{
    public string rule;
    /// <summary>
    /// A value starting with N marks an unassigned card, which ClearEmptySpecialRules removes.
    /// </summary>
    public string card;
    public int parameter;

    public SpecialCard(string _rule, string _card, int _parameter)
    {
        rule = _rule;
        card = _card;
        parameter = _parameter;
    }

    public SpecialCard(string _rule, string _card)
    {
        rule = _rule;
        card = _card;
        // -1 makes AddRuleObject use the plain special-rule prefab for a rule that is not a score
        // rule.
        parameter = -1;
    }
}
