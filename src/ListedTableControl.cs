/*
 * Builds one row of the network lobby's table list from a server message and measures how far that
 * table's rules differ from the player's own. Set fills the fields and row texts, then
 * CompareRules walks the rule set field by field and the special and score card lists, adding one
 * to compareResult and one line to compareText for each difference. The row asks PanelLobby to
 * hide it when the count is above 20, Change later updates the player count and visibility, and
 * Join sends the join request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListedTableControl : MyMonoBehaviour
{
    public int tableId;
    public string tableName;
    public RuleSet ruleSet;
    public int nCurrentPlayers;
    public string password;
    public string compareText;
    /// <summary>
    /// Number of rule differences found by the last CompareRules; shown in the row and used to hide
    /// far-off tables.
    /// </summary>
    private int compareResult;
    public bool isDefault;

    public PanelLobby lobby;

    public void Set(
        ServerMessage.TableList msg,
        PanelLobby _lobby)
    {
        SetGameManagerLink();
        lobby = _lobby;
        tableId = msg.tableId;
        tableName = msg.tableName;
        // Unity's JsonUtility fills a new RuleSet from the JSON text in the message.
        ruleSet = JsonUtility.FromJson<RuleSet>(msg.ruleSet);
        nCurrentPlayers = msg.nCurrentPlayers;
        password = msg.password;
        isDefault = msg.isDefault;
        // Default tables get a localized name chosen by their coverReturningTurn rule; other
        // tables with no name fall back to Table plus their id, e.g. Table 7.
        if (isDefault)
        {
            if (ruleSet.coverReturningTurn)
                tableName = gm.localizationManager.GetLocalizedValue("lb_defaultold");
            else
                tableName = gm.localizationManager.GetLocalizedValue("lb_default");
        }
        else if (tableName == string.Empty)
        {
            tableName = "Table " + tableId;
        }

        // Row children: 0 name, 1 current over maximum players, 2 difference count, 3 lock icon
        // made visible when a password is set.
        transform.GetChild(0).GetChild(0).GetComponent<Text>().text = tableName;
        transform.GetChild(0).GetChild(1).GetComponent<Text>().text = nCurrentPlayers + "/" + ruleSet.nPlayers;
        CompareRules();
        transform.GetChild(0).GetChild(2).GetComponent<Text>().text = compareResult.ToString();
        if (password != string.Empty)
        {
            transform.GetChild(0).GetChild(3).GetComponent<CanvasGroup>().alpha = 1f;
        }

        transform.GetChild(0).GetComponent<Button>().onClick.AddListener(OnClick);

        // ShowTable shrinks the list height by 70 while the row is still active, then deactivates
        // it.
        if (compareResult > 20)
        {
            Debug.Log("Set gameObject inactive");
            lobby.ShowTable(this, false);
        }
    }

    private void CompareRules()
    {
        compareResult = 0;
        compareText = string.Empty;
        RuleSet localRuleSet = GameManager.instance.ruleControl.GetRuleSet();

        // Rounds are compared only for game type 3 and the final score for every other type but 0;
        // the cost and score-card checks below also skip type 0.
        if (ruleSet.gameType == 3)
            Compare(Key.nRounds, localRuleSet.rounds, ruleSet.rounds);
        else if (ruleSet.gameType != 0)
            Compare(Key.finalScore, localRuleSet.score, ruleSet.score);

        Compare(Key.deckSize, localRuleSet.deckSise, ruleSet.deckSise);
        Compare(Key.useJokers, localRuleSet.isJokers, ruleSet.isJokers);
        Compare(Key.nDealCards, localRuleSet.nDealCards, ruleSet.nDealCards);
        Compare(Key.firstCard, localRuleSet.firstCard, ruleSet.firstCard);
        Compare(Key.ifNoMove, localRuleSet.ifNoMove, ruleSet.ifNoMove);
        Compare(Key.secondShuffle, localRuleSet.reshuffleDeck, ruleSet.reshuffleDeck);
        Compare(localRuleSet.specialCards, ruleSet.specialCards);
        Compare(Key.stackSkip, localRuleSet.stackSkip, ruleSet.stackSkip);
        Compare(Key.stackDraw, localRuleSet.stackDraw, ruleSet.stackDraw);
        Compare(Key.coverReturningTurn, localRuleSet.coverReturningTurn, ruleSet.coverReturningTurn);
        Compare(Key.oneTurnSameRank, localRuleSet.oneTurnSameRank, ruleSet.oneTurnSameRank);
        Compare(Key.oneTurnMarriage, localRuleSet.oneTurnMarriage, ruleSet.oneTurnMarriage);
        Compare(Key.denyReorder, localRuleSet.denyReorder, ruleSet.denyReorder);

        // Joker colors count only if the server table uses jokers.
        if (ruleSet.isJokers)
            Compare(Key.colorJokers, localRuleSet.colorJokers, ruleSet.colorJokers);
        Compare(Key.lastTrumpsDiscardTogether, localRuleSet.lastTrumpsDiscardTogether, ruleSet.lastTrumpsDiscardTogether);

        if (ruleSet.gameType != 0)
        {
            Compare(Key.costJoker, localRuleSet.costJoker, ruleSet.costJoker);
            Compare(Key.costA, localRuleSet.costA, ruleSet.costA);
            Compare(Key.costK, localRuleSet.costK, ruleSet.costK);
            Compare(Key.costQ, localRuleSet.costQ, ruleSet.costQ);
            Compare(Key.costJ, localRuleSet.costJ, ruleSet.costJ);
            if (ruleSet.gameType == 1)
                Compare(Key.doubleIfLastCardTrump, localRuleSet.doubleIfLastCardTrump, ruleSet.doubleIfLastCardTrump);
            else if (ruleSet.gameType == 2)
                Compare(Key.zeroingScore, localRuleSet.zeroingScore, ruleSet.zeroingScore);
            Compare(localRuleSet.scoreCards, ruleSet.scoreCards);
        }
    }

    /// <summary>
    /// Each differing int adds one difference. Deck size, first card and if-no-move values are
    /// shown through localized keys built as key + V + value; deal counts are shifted by 3, so a
    /// server value of 5 looks up key + V2.
    /// </summary>
    private void Compare(string key, int localParameter, int serverParameter)
    {
        if (localParameter != serverParameter)
        {
            string serverText = serverParameter.ToString();
            if (key == Key.deckSize || key == Key.firstCard || key == Key.ifNoMove)
                serverText = gm.localizationManager.GetLocalizedValue(key + "V" + serverParameter);
            else if (key == Key.nDealCards)
                serverText = gm.localizationManager.GetLocalizedValue(key + "V" + (serverParameter - 3));

            SumCompare(key, serverText);
        }
    }
    /// <summary>
    /// Booleans that differ are shown as the localized yes or no of the server's value.
    /// </summary>
    private void Compare(string key, bool localParameter, bool serverParameter)
    {
        if (localParameter != serverParameter)
        {
            string serverText = BoolToLocalizedText(serverParameter);
            SumCompare(key, serverText);
        }
    }

    private string BoolToLocalizedText(bool parameter)
    {
        if (parameter)
        {
            return gm.localizationManager.GetLocalizedValue("lbj_yes");
        }
        else
        {
            return gm.localizationManager.GetLocalizedValue("lbj_no");
        }
    }

    /// <summary>
    /// The _card placeholder in a rule's label is replaced by the cards that carry the related
    /// special rule on the server table; keys without such a rule replace it with an empty string.
    /// </summary>
    private void SumCompare(string key, string serverParameter)
    {
        string s = string.Empty;
        if (key == Key.stackSkip)
            s = Tools.ReplaceKeyByCard(ruleSet.specialCards, Key.skipNext);
        else if (key == Key.stackDraw)
            s = Tools.ReplaceKeyByCard(ruleSet.specialCards, Key.drawAndPassNext);
        else if (key == Key.coverReturningTurn)
            s = Tools.ReplaceKeyByCard(ruleSet.specialCards, Key.skipNext, Key.drawAndPassNext);
        else if (key == Key.denyReorder || key == Key.lastTrumpsDiscardTogether || key == Key.doubleIfLastCardTrump)
            s = Tools.ReplaceKeyByCard(ruleSet.specialCards, Key.trump);
        // A newline separates this entry from any earlier one.
        if (compareText != string.Empty)
            compareText += "\n";
        // Each entry reads label: value, with the server's value in yellow rich-text color.
        compareText += gm.localizationManager.GetLocalizedValue(key).Replace("_card", s) + ": <color=yellow>" + serverParameter + "</color>";
        compareResult++;
    }

    /// <summary>
    /// Matches server special cards against a copy of the local list, so removals never touch the
    /// local rule set's own list. An exact rule, card and parameter match consumes the local entry
    /// and counts nothing; every other server entry and every local entry left at the end counts
    /// one difference.
    /// </summary>
    private void Compare(List<SpecialCard> _localCards, List<SpecialCard> serverCards)
    {
        List<SpecialCard> localCards = new List<SpecialCard>(_localCards);
        for (int j = 0; j < serverCards.Count; j++)
        {
            bool isExist = false;
            int alternativeCardIndex = -1;
            int rightRuleIndex = -1;
            for (int j2 = 0; j2 < localCards.Count; j2++)
            {
                // rightRuleIndex keeps the last local entry with the same rule when the server
                // entry has no parameter; alternativeCardIndex keeps one with the same rule and
                // card but another parameter.
                if (serverCards[j].rule == localCards[j2].rule)
                {
                    if (serverCards[j].parameter == Const.NEGATIVE_INT)
                        rightRuleIndex = j2;
                    if (serverCards[j].card == localCards[j2].card)
                    {
                        alternativeCardIndex = j2;
                        if (serverCards[j].parameter == localCards[j2].parameter)
                        {
                            isExist = true;
                            localCards.RemoveAt(j2);
                            // An exact match wins even if an index was recorded earlier, since
                            // isExist skips the fallbacks below.
                            break;
                        }
                    }
                }
            }
            if (!isExist)
            {

                // Fallback order: a same-rule entry is shown as a changed card, a same-card entry
                // as a changed parameter, and anything else with a + prefix as an added card. For
                // example, server trump QX with no parameter against local trump KX yields one
                // changed-card line and consumes KX.
                if (rightRuleIndex != Const.NEGATIVE_INT)
                {
                    compareText += "\n" + gm.localizationManager.GetLocalizedValue(serverCards[j].rule) + ": <color=yellow>" + Tools.CardIndexToText(serverCards[j].card) + "</color>";
                    localCards.RemoveAt(rightRuleIndex);
                }
                else if (alternativeCardIndex != Const.NEGATIVE_INT)
                {
                    compareText += "\n" + gm.localizationManager.GetLocalizedValue(serverCards[j].rule) + ": <color=yellow>" + Tools.CardIndexToText(serverCards[j].card) + " - " + serverCards[j].parameter + "</color>";
                    localCards.RemoveAt(alternativeCardIndex);
                }
                else
                {
                    if (serverCards[j].parameter != Const.NEGATIVE_INT)
                    {
                        compareText += "\n+ " + gm.localizationManager.GetLocalizedValue(serverCards[j].rule) + ": <color=yellow>" + Tools.CardIndexToText(serverCards[j].card) + " - " + serverCards[j].parameter + "</color>";
                    }
                    else
                    {
                        compareText += "\n+ " + gm.localizationManager.GetLocalizedValue(serverCards[j].rule) + ": <color=yellow>" + Tools.CardIndexToText(serverCards[j].card) + "</color>";
                    }
                }
                compareResult++;
            }
        }
        // Local entries the server lacks are listed with a - prefix as removed, with their
        // parameter when they have one.
        for (int j = 0; j < localCards.Count; j++)
        {
            compareText += "\n- " + gm.localizationManager.GetLocalizedValue(localCards[j].rule) + ": " + Tools.CardIndexToText(localCards[j].card);
            if (localCards[j].parameter != Const.NEGATIVE_INT)
                compareText += " - " + localCards[j].parameter;
            compareResult++;
        }
    }
    /// <summary>
    /// True only when the local rules use game type 2 with drawAndPassNext on 7X with parameter 2,
    /// mustBeCovered on 6X, trump on QX, and no 9X score card set to anything but 9.
    /// </summary>
    private bool isDefaultForShow()
    {
        RuleSet localRule = GameManager.instance.ruleControl.GetRuleSet();
        if (localRule.gameType == 2)
        {
            bool hasDrawTwo7 = false;
            bool hasMustBeCovered6 = false;
            bool hasTrumpQ = false;
            foreach (SpecialCard card in localRule.specialCards)
            {
                if (card.rule == Key.drawAndPassNext && card.card == "7X" && card.parameter == 2)
                    hasDrawTwo7 = true;
                if (card.rule == Key.mustBeCovered && card.card == "6X")
                    hasMustBeCovered6 = true;
                if (card.rule == Key.trump && card.card == "QX")
                    hasTrumpQ = true;
            }
            bool hasDefaultScoreFor9 = true;
            foreach (SpecialCard card in localRule.scoreCards)
            {
                if (card.rule == Key.scoreCard && card.card == "9X" && card.parameter != 9)
                {
                    hasDefaultScoreFor9 = false;
                    break;
                }
            }
            if (hasDrawTwo7 && hasMustBeCovered6 && hasTrumpQ && hasDefaultScoreFor9)
                return true;
        }
        return false;
    }
    public void Change(int _nCurrentPlayers)
    {
        // An empty default table is hidden unless the local rules match that set; any table with
        // players is shown; an empty non-default table keeps its current visibility.
        if (isDefault && _nCurrentPlayers == 0 && !isDefaultForShow())
            lobby.ShowTable(this, false);
        else if (_nCurrentPlayers >= 1)
            lobby.ShowTable(this, true);
        nCurrentPlayers = _nCurrentPlayers;
        transform.GetChild(0).GetChild(1).GetComponent<Text>().text = nCurrentPlayers + "/" + ruleSet.nPlayers;
    }
    void OnClick()
    {
        GameManager.instance.joinTablePanel.Show(this);
    }
    public void Join(string _password)
    {
        // The default flag and the typed password go with the table id, then the waiting panel is
        // shown.
        ClientManager.instance.SendJoinTable(tableId, isDefault, _password);
        GameManager.instance.waitingPanel.Show(1, true);
    }
}
