/*
 * Binds one UI toggle to a single boolean setting chosen by the rule key. Most keys map to a field
 * of the shared ruleControl.ruleSet, while three device settings are kept in PlayerPrefs. OnEnable
 * reads the current value into the toggle, and it also reruns whenever rulesChanged fires.
 * ChangeValue writes clicks back and saves. Some descriptions have the card of a related special
 * rule inserted into their text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RuleToggle : MyMonoBehaviour {

    [Header("Parameters")]
    public string rule;
    public bool defaultValue;

    [Header("Properties")]
    public bool value;

    RuleControl ruleControl;
    Toggle toggle;
    Text description;
    public bool isListen;
    
    void Awake () {
        SetGameManagerLink();

        description = GetComponentInChildren<Text>();
        description.text = gm.localizationManager.GetLocalizedValue(rule);

        ruleControl = GetComponentInParent<RuleControl>();
        toggle = GetComponentInChildren<Toggle>();
        toggle.onValueChanged.AddListener (ChangeValue);

        // OnEnable doubles as the rulesChanged listener, so the toggle reloads its value and
        // description whenever the rule set changes.
        gm.eventManager.rulesChanged.AddListener(OnEnable);
    }

    void OnEnable () {
        // A key that is neither listed here nor a PlayerPref setting leaves value unchanged.
        if (rule == Key.useJokers) { value = ruleControl.ruleSet.isJokers; }
        else if (rule == Key.secondShuffle) { value = ruleControl.ruleSet.reshuffleDeck; }
        else if (rule == Key.stackSkip) { 
            value = ruleControl.ruleSet.stackSkip;
            InsertTextInDescription(Key.skipNext);
        }
        else if (rule == Key.stackDraw) { 
            value = ruleControl.ruleSet.stackDraw;
            InsertTextInDescription(Key.drawAndPassNext);
        }
        else if (rule == Key.coverReturningTurn) { 
            value = ruleControl.ruleSet.coverReturningTurn;
            // This description names the cards of two special rules.
            InsertTextInDescription(Key.skipNext, Key.drawAndPassNext);
        }
        else if (rule == Key.oneTurnSameRank) { value = ruleControl.ruleSet.oneTurnSameRank; }
        else if (rule == Key.oneTurnMarriage) { value = ruleControl.ruleSet.oneTurnMarriage; }
        else if (rule == Key.denyReorder) { 
            value = ruleControl.ruleSet.denyReorder;
            InsertTextInDescription(Key.trump);
        }
        else if (rule == Key.colorJokers) { value = ruleControl.ruleSet.colorJokers; }
        else if (rule == Key.lastTrumpsDiscardTogether) { 
            value = ruleControl.ruleSet.lastTrumpsDiscardTogether; 
            InsertTextInDescription(Key.trump);
        }
        else if (rule == Key.doubleIfLastCardTrump) { 
            value = ruleControl.ruleSet.doubleIfLastCardTrump;
            InsertTextInDescription(Key.trump);
        }
        else if (rule == Key.zeroingScore) { 
            value = ruleControl.ruleSet.zeroingScore;
            UpdateFinalScoreRule();
        }
        else if (isPlayerPrefSettings()) { value = GetPlayerPref(); }

        // isListen is off while setting isOn, because that raises onValueChanged and ChangeValue
        // would save the value back.
        isListen = false;
        toggle.isOn = value;
        isListen = true;
    }

    void InsertTextInDescription(string cardRule) {
        InsertTextInDescription (cardRule, string.Empty);
    }

    void InsertTextInDescription(string cardRule, string cardRule2) {
        // When no card is assigned to the related special rule, the row's height is zeroed through
        // HeightControl with deactivate set to true.
        bool deactivate = true; // если НЕ активируем описание при пустых картах в спецправиле
        string str =  Tools.ReplaceKeyByCard(ruleControl.ruleSet.specialCards, cardRule, cardRule2);
        if (str == string.Empty) {
            GetComponent<HeightControl>().Zeroize(deactivate);
        }

        description.text = gm.localizationManager.GetLocalizedValue(rule).Replace("_card", str); // ставим в описание карты вместо _card
    }

    bool isPlayerPrefSettings() {
        // These three keys are device settings stored in PlayerPrefs, not part of the rule set.
        if (rule == Key.powerSaving || rule == Key.isLandscape || rule == Key.isAutoTurn) {
            return true;
        }
        return false;
    }

    bool GetPlayerPref() {
        // The default is written on first use, so GetBoolPlayerPref always reads a stored value.
        if (!PlayerPrefs.HasKey(rule)) { 
            Tools.SetBoolPlayerPref(rule, defaultValue);
        }
        return Tools.GetBoolPlayerPref(rule);
    }

    public void ChangeValue (bool v) {
        if (isListen) {
            
            gm.soundManager.PlayClick();
            value = v;
            if (isPlayerPrefSettings()) {
                // PlayerPref settings are stored on their own; only rule set changes call
                // SaveRuleSet.
                Tools.SetBoolPlayerPref(rule, value);
            } else {
                if (rule == Key.useJokers) { ruleControl.ruleSet.isJokers = value; }
                else if (rule == Key.secondShuffle) { ruleControl.ruleSet.reshuffleDeck = value; }
                else if (rule == Key.stackSkip) { ruleControl.ruleSet.stackSkip = value; }
                else if (rule == Key.stackDraw) { ruleControl.ruleSet.stackDraw = value; }
                else if (rule == Key.coverReturningTurn) { ruleControl.ruleSet.coverReturningTurn = value; }
                else if (rule == Key.oneTurnSameRank) { ruleControl.ruleSet.oneTurnSameRank = value; }
                else if (rule == Key.oneTurnMarriage) { ruleControl.ruleSet.oneTurnMarriage = value; }
                else if (rule == Key.denyReorder) { ruleControl.ruleSet.denyReorder = value; }
                else if (rule == Key.colorJokers) { ruleControl.ruleSet.colorJokers = value; }
                else if (rule == Key.lastTrumpsDiscardTogether) { ruleControl.ruleSet.lastTrumpsDiscardTogether = value; }
                else if (rule == Key.doubleIfLastCardTrump) { ruleControl.ruleSet.doubleIfLastCardTrump = value; }
                else if (rule == Key.zeroingScore) { ruleControl.ruleSet.zeroingScore = value; }
                ruleControl.SaveRuleSet(true);
            }

            // если меняется количество карт колоды, сбрасываем все особые варианты
            if (rule == Key.useJokers) { 
                // Runs after the new jokers value has been saved above.
                ruleControl.LoadRuleSet(); 
            }

            if (rule == Key.powerSaving) {
                GameManager.instance.SetPerfomance ();
            }
        }        
    }

    public void UpdateFinalScoreRule() {
        // For example, a score of 101 gives max 100, and the text ends in "100/-100".
        int max = ruleControl.ruleSet.score - 1;
        GetComponentInChildren<Text> ().text = gm.localizationManager.GetLocalizedValue (Key.zeroingScore) + max + "/-" + max;
    }
}
