/*
 * Binds one Dropdown to the rule named in rule. The label and the maxValue + 1 options are
 * localized from rule and from rule + "V" + index. The starting index comes from the parent
 * RuleControl's ruleSet or from PlayerPrefs, and each change the player makes is written back the
 * same way. Awake reads ruleControl.ruleSet, so the RuleControl above it must already have loaded
 * its set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RuleDropdown : MyMonoBehaviour
{
    //Parameters
    [Header("Parameters")]
    public string rule;
    public int maxValue;
    public int defaultValue;

    //Properties
    [Header("Properties")]

    //Links
    [Header("Links")]
    Dropdown dropdown;

    int value;
    RuleControl ruleControl;
    bool isListen;
    bool isInitialized = false;

    private void Awake()
    {
        Debug.Log("Start RuleDropdown");
        SetGameManagerLink();
        GetComponentInChildren<Text>().text = gm.localizationManager.GetLocalizedValue(rule);
        ruleControl = GetComponentInParent<RuleControl>();
        dropdown = GetComponentInChildren<Dropdown>();

        SetOptions();

        dropdown.onValueChanged.AddListener(OnChangeValue);

        if (rule == Key.nPlayers)
        {
            // Indices are offset from the stored values: nPlayers is index + 2 and nDealCards is
            // index + 3, so nPlayers 4 selects index 2. A rule that matches no branch starts at
            // index 0.
            value = ruleControl.ruleSet.nPlayers - 2;
        }
        else if (rule == Key.deckSize)
        {
            value = ruleControl.ruleSet.deckSise;
        }
        else if (rule == Key.nDealCards)
        {
            value = ruleControl.ruleSet.nDealCards - 3;
        }
        else if (rule == Key.firstCard)
        {
            value = ruleControl.ruleSet.firstCard;
        }
        else if (rule == Key.ifNoMove)
        {
            value = ruleControl.ruleSet.ifNoMove;
        }
        else if (isPlayerPrefSettings())
        {
            value = GetPlayerPref();
        }

        // Muted so that setting the first value does not run OnChangeValue and save.
        isListen = false;
        dropdown.value = value;
        isListen = true;
    }

    void SetOptions()
    {
        List<string> options = new List<string>();

        for (int i = 0; i <= maxValue; i++)
        {
            options.Add(gm.localizationManager.GetLocalizedValue(rule + "V" + i));
        }

        dropdown.options.Clear();
        dropdown.AddOptions(options);

        RectTransform template = dropdown.template.GetComponent<RectTransform>();
        int n;

        if (Tools.GetBoolPlayerPref(Key.isLandscape))
        {
            n = GetComponent<HeightControl>().nHorizontalStrings;
        }
        else
        {
            n = GetComponent<HeightControl>().nVerticalStrings;
        }

        // Template height is one slot per option times the row count n, plus 10; for example,
        // maxValue 2 and n 2 give 3 × HEIGHT_OF_DROPDOWN_OPTION × 2 + 10. HeightControl must be on
        // this same object.
        template.sizeDelta = new Vector2(template.sizeDelta.x, (maxValue + 1) * Const.HEIGHT_OF_DROPDOWN_OPTION * n + 10);

    }

    bool isPlayerPrefSettings()
    {
        // These three settings live in PlayerPrefs under the rule name, not in the RuleSet.
        if (rule == Key.animationSpeed || rule == Key.difficulty || rule == Key.sort) return true;
        else return false;
    }

    int GetPlayerPref()
    {
        if (!PlayerPrefs.HasKey(rule))
        {
            // A missing preference is seeded with defaultValue before it is read.
            PlayerPrefs.SetInt(rule, defaultValue);
        }

        return PlayerPrefs.GetInt(rule);
    }

    void OnChangeValue(int v)
    {
        if (isListen)
        {
            gm.soundManager.PlayClick();

            value = v;

            if (isPlayerPrefSettings())
            {
                // Preference changes skip SaveRuleSet, so they neither mark the rules as changed
                // nor clear the save flag.
                PlayerPrefs.SetInt(rule, value);
            }
            else
            {
                if (rule == Key.nPlayers)
                {
                    ruleControl.ruleSet.nPlayers = value + 2;
                }
                else if (rule == Key.deckSize)
                {
                    ruleControl.ruleSet.deckSise = value;
                }
                else if (rule == Key.nDealCards)
                {
                    ruleControl.ruleSet.nDealCards = value + 3;
                }
                else if (rule == Key.firstCard)
                {
                    ruleControl.ruleSet.firstCard = value;
                }
                else if (rule == Key.ifNoMove)
                {
                    ruleControl.ruleSet.ifNoMove = value;
                }

                // Rule edits save with removeSave true, which clears Pref.isSave.
                ruleControl.SaveRuleSet(true);
            }
        }
    }
}
