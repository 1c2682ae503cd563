using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "add a rule…" row at the end of the special-card rules (isScore false) or of the scoring
/// rules (isScore true). Its dropdown lists "add a rule…" then the rule names; choosing rule i
/// adds it through RuleControl and the dropdown returns to its first option. Scene: on the row
/// object (kept last in its list by RuleControl), `dropdown` set to the row's Dropdown.
/// </summary>
public class AddRuleControl : MonoBehaviour
{
    [Header("Parameters")]
    public bool isScore;

    [Header("Links")]
    public Dropdown dropdown;

    const int nSpecialRules = 10; // r_specialV0..r_specialV9
    const int nScoreRules = 4; // r_scoreV0..r_scoreV3

    bool isListen;
    bool isInitialized;

    void Initialize()
    {
        dropdown.onValueChanged.AddListener(OnValueChanged);
        isInitialized = true;
    }

    /// <summary>
    /// Called by RuleControl on each rule load, before the row is ever shown.
    /// </summary>
    public void RefreshOptions()
    {
        if (!isInitialized)
            Initialize();
        LocalizationManager localization = GameManager.instance.localizationManager;
        List<string> options = new List<string>();
        options.Add(localization.GetLocalizedValue(isScore ? "ar_addscore" : "ar_addspecial"));
        int n = isScore ? nScoreRules : nSpecialRules;
        for (int i = 0; i < n; i++)
        {
            options.Add(localization.GetLocalizedValue((isScore ? "r_scoreV" : "r_specialV") + i));
        }

        isListen = false;
        dropdown.options.Clear();
        dropdown.AddOptions(options);
        dropdown.value = 0;
        isListen = true;
    }

    void OnValueChanged(int v)
    {
        if (!isListen || v == 0)
            return;

        if (isScore)
            GameManager.instance.ruleControl.AddNewScoreRule(v - 1);
        else
            GameManager.instance.ruleControl.AddNewSpecialRule(v - 1);

        isListen = false;
        dropdown.value = 0;
        isListen = true;
    }
}
