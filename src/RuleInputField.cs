/*
 * Binds one InputField either to a numeric rule in the parent RuleControl's ruleSet or to a name
 * stored in PlayerPrefs. OnEnable reloads the value every time the row becomes active and falls
 * back to defaultValue when it is empty. ValueChanged checks each edit and stores it. isListen is
 * off while code fills the field, so that filling does not count as an edit.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuleInputField : MyMonoBehaviour
{
    //Parameters
    [Header("Parameters")]
    public string rule;
    public string defaultValue;
    public bool withoutDescription;

    //Properties
    [Header("Properties")]
    public string value;

    //Links
    RuleControl ruleControl;
    Text textDescription;
    InputField inputField;
    bool isListen;


    void Awake()
    {
        SetGameManagerLink();
        if (!withoutDescription) GetComponentInChildren<Text>().text = gm.localizationManager.GetLocalizedValue(rule);
        ruleControl = GetComponentInParent<RuleControl>();
        inputField = GetComponentInChildren<InputField>();
        inputField.onValueChanged.AddListener(ValueChanged);
    }


    void OnEnable()
    {
        // finalScore and finalScoreToWin both read and write ruleSet.score.
        if (rule == Key.finalScore || rule == Key.finalScoreToWin) value = ruleControl.ruleSet.score.ToString();
        else if (rule == Key.nRounds) value = ruleControl.ruleSet.rounds.ToString();
        else if (rule == Key.costJoker) value = ruleControl.ruleSet.costJoker.ToString();
        else if (rule == Key.costA) value = ruleControl.ruleSet.costA.ToString();
        else if (rule == Key.costK) value = ruleControl.ruleSet.costK.ToString();
        else if (rule == Key.costQ) value = ruleControl.ruleSet.costQ.ToString();
        else if (rule == Key.costJ) value = ruleControl.ruleSet.costJ.ToString();
        else if (isPlayerPrefs()) value = GetPlayerPref();

        if (value == null || value == string.Empty) value = defaultValue;

        ShowCurrentValue();
    }

    bool isPlayerPrefs()
    {
        if (rule == Key.playerName ||
            rule == Key.botName1 ||
            rule == Key.botName2 ||
            rule == Key.botName3) return true;
        else return false;
    }

    string GetPlayerPref()
    {
        if (!PlayerPrefs.HasKey(rule))
        {
            // Missing name preferences are seeded with localized default names, the same ones
            // RuleControl writes on the first run.
            if (rule == Key.playerName) PlayerPrefs.SetString(rule, gm.localizationManager.GetLocalizedValue(Key.player));
            else if (rule == Key.botName1) PlayerPrefs.SetString(rule, gm.localizationManager.GetLocalizedValue(Key.flint));
            else if (rule == Key.botName2) PlayerPrefs.SetString(rule, gm.localizationManager.GetLocalizedValue(Key.silver));
            else if (rule == Key.botName3) PlayerPrefs.SetString(rule, gm.localizationManager.GetLocalizedValue(Key.pew));
        }

        return PlayerPrefs.GetString(rule);
    }

    void ShowCurrentValue()
    {
        isListen = false;
        inputField.text = value;
        isListen = true;
    }

    public void ValueChanged(string input)
    {
        // Empty input is ignored, so clearing the field stores nothing until new text is typed.
        if (isListen && input != string.Empty)
        {
            value = inputField.text;
            if (isPlayerPrefs())
            {
                PlayerPrefs.SetString(rule, value);
            }
            else
            {

                int n;
                bool isNumeric = int.TryParse(value, out n);
                // finalScore and nRounds need at least 1, and every other numeric rule needs at
                // least 0. Text that is not an integer, including a number too large for int, is
                // reset the same way; for example, 0 for nRounds becomes 1 and -5 for costA
                // becomes 0.
                if ((!isNumeric || n <= 0) && (rule == Key.finalScore || rule == Key.nRounds))
                {
                    value = "1";
                    n = 1;
                    // The corrected text is put back into the field without triggering this
                    // handler again.
                    ShowCurrentValue();
                }
                else if (!isNumeric || n < 0)
                {
                    value = "0";
                    n = 0;
                    ShowCurrentValue();
                }

                if (rule == Key.finalScore || rule == Key.finalScoreToWin) ruleControl.ruleSet.score = n;
                else if (rule == Key.nRounds) ruleControl.ruleSet.rounds = n;
                else if (rule == Key.costJoker) ruleControl.ruleSet.costJoker = n;
                else if (rule == Key.costA) ruleControl.ruleSet.costA = n;
                else if (rule == Key.costK) ruleControl.ruleSet.costK = n;
                else if (rule == Key.costQ) ruleControl.ruleSet.costQ = n;
                else if (rule == Key.costJ) ruleControl.ruleSet.costJ = n;

                // Saved with removeSave true, so the Pref.isSave flag is cleared.
                ruleControl.SaveRuleSet(true);
            }
        }
    }
}
