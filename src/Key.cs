/// <summary>
/// String keys for settings (PlayerPrefs) and rules. Every key is also a localization key, and a
/// dropdown or switch option is its key + "V" + index, e.g. "soundV2".
/// Couplings: botName1..3 are playerName + "1".."3" (SingleTable reads them so); the special and
/// score rule keys are "r_specialV" + n and "r_scoreV" + n (RuleControl builds them from the
/// add-rule dropdown's index), so n is each rule's place in those dropdowns.
/// </summary>
public static class Key
{
    //Settings (PlayerPrefs)
    public const string gameType = "gameType";
    public const string isLandscape = "isLandscape";
    /// <summary>
    /// Int level: 0 off, 1 quiet, 2 on (see SoundManager). Also a RuleSwitch's GameObject name.
    /// </summary>
    public const string sound = "sound";
    public const string powerSaving = "powerSaving";
    public const string animationSpeed = "animationSpeed";
    public const string difficulty = "difficulty";
    public const string sort = "sort";
    public const string isAutoTurn = "isAutoTurn";
    public const string showInterstitial = "showInterstitial";

    //Names (PlayerPrefs); bots are playerName + seat number
    public const string playerName = "playerName";
    public const string botName1 = playerName + "1";
    public const string botName2 = playerName + "2";
    public const string botName3 = playerName + "3";

    //Default names (localization only); the key is the English name, so a missing text still
    //gives it. PanelPlayerName refuses "Player" as an online name.
    public const string player = "Player";
    public const string flint = "Flint";
    public const string silver = "Silver";
    public const string pew = "Pew";

    //Main rules
    public const string nPlayers = "r_nPlayers";
    public const string deckSize = "r_deckSize";
    public const string useJokers = "r_useJokers";
    public const string nDealCards = "r_nDealCards";
    public const string firstCard = "r_firstCard";
    public const string ifNoMove = "r_ifNoMove";
    public const string secondShuffle = "r_secondShuffle";
    public const string finalScore = "r_finalScore";
    public const string finalScoreToWin = "r_finalScoreToWin";
    public const string nRounds = "r_nRounds";

    //Special rules (toggles)
    public const string stackSkip = "r_stackSkip";
    public const string stackDraw = "r_stackDraw";
    public const string coverReturningTurn = "r_coverReturningTurn";
    public const string oneTurnSameRank = "r_oneTurnSameRank";
    public const string oneTurnMarriage = "r_oneTurnMarriage";
    public const string denyReorder = "r_denyReorder";
    public const string colorJokers = "r_colorJokers";
    public const string lastTrumpsDiscardTogether = "r_lastTrumpsDiscardTogether";

    //Scoring
    public const string costJoker = "r_costJoker";
    public const string costA = "r_costA";
    public const string costK = "r_costK";
    public const string costQ = "r_costQ";
    public const string costJ = "r_costJ";
    public const string doubleIfLastCardTrump = "r_doubleIfLastCardTrump";
    public const string zeroingScore = "r_zeroingScore";

    /// <summary>
    /// Options of a draw card's count: drawOptionV0..V7 are 1..8 cards.
    /// </summary>
    public const string drawOption = "r_drawOption";

    //Special cards: "r_specialV" + index in the add-special-card dropdown
    public const string drawAndPassNext = "r_specialV0";
    public const string drawAndTurnNext = "r_specialV1";
    public const string drawPrevious = "r_specialV2";
    public const string skipNext = "r_specialV3";
    public const string reverse = "r_specialV4";
    public const string mustBeCovered = "r_specialV5";
    public const string trump = "r_specialV6";
    public const string cancelDraw = "r_specialV7";
    public const string anyNext = "r_specialV8";
    public const string wildcard = "r_specialV9";

    //Score cards: "r_scoreV" + index in the add-score-card dropdown
    public const string scoreCard = "r_scoreV0";
    public const string subtractIfLastCard = "r_scoreV1";
    public const string scoreIfRemainCard = "r_scoreV2";
    public const string scoreIfRemainCards = "r_scoreV3";
}
