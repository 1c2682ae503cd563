/*
 * Owns the active RuleSet. It reads the set from PlayerPrefs as JSON under "RuleSet" plus the game
 * type, writes default rules and preferences on the first run, and saves the set back whenever a
 * rule changes. SetRulesinSettings then shows only the rule rows that fit the game type and the
 * joker setting, and builds one UI object per special card and score card. RuleDropdown and
 * RuleInputField edit the shared ruleSet field directly and call SaveRuleSet, which also flags
 * PanelSettings so its OK button can announce the change.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuleControl : MyMonoBehaviour
{
    [Header("Parameters")]

    public GameObject prefabSpecialRule;
    public GameObject prefabSpecialDrawRule;
    public GameObject prefabSpecialScoreRule;

    [Header("Links")]


    public GameObject ruleFinalScore;
    public GameObject ruleFinalScoreToWin;
    public GameObject ruleNRounds;
    public GameObject ruleColorJokers;
    public GameObject ruleCostJoker;
    public GameObject ruleDoubleIfLastCardTrump;
    public GameObject ruleZeroingScore;
    public Transform panelSpecialCards;
    public Transform panelScoring;
    public AddRuleControl addNewSpecialRule;
    public AddRuleControl addNewScoreRule;

    //Properties
    [Header("Properties")]
    public int gameType;
    public RuleSet ruleSet;
    public PanelSettings panelSettings;
    public List<GameObject> specialRules = new List<GameObject>();

    //INITIALIZATION
    public void Initialize()
    {
        SetGameManagerLink();
        // panelSettings must be set before LoadRuleSet, because GetRuleSet may call SaveRuleSet,
        // which writes panelSettings.isRulesChanged.
        panelSettings = GetComponent<PanelSettings>();

        LoadRuleSet();
    }
    public void LoadRuleSet()
    {
        ruleSet = GetRuleSet();
        SetRulesinSettings();
    }



    //RULES JSON

    public RuleSet GetRuleSet()
    {
        bool isFirstRun = false;

        if (!PlayerPrefs.HasKey(Key.gameType))
        {
            isFirstRun = true;

            // With no stored game type, the system language picks one: German, Czech, Portuguese,
            // Polish, Dutch or Slovak give 0, Russian, Belarusian or Ukrainian give 2, and any
            // other language gives 1.
            if (Application.systemLanguage == SystemLanguage.German ||
                Application.systemLanguage == SystemLanguage.Czech ||
                Application.systemLanguage == SystemLanguage.Portuguese ||
                Application.systemLanguage == SystemLanguage.Polish ||
                Application.systemLanguage == SystemLanguage.Dutch ||
                Application.systemLanguage == SystemLanguage.Slovak)
            {
                PlayerPrefs.SetInt(Key.gameType, 0);
            }
            else if (Application.systemLanguage == SystemLanguage.Russian ||
                     Application.systemLanguage == SystemLanguage.Belarusian ||
                     Application.systemLanguage == SystemLanguage.Ukrainian)
            {
                PlayerPrefs.SetInt(Key.gameType, 2);
            }
            else
            {
                PlayerPrefs.SetInt(Key.gameType, 1);
            }
        }

        gameType = PlayerPrefs.GetInt(Key.gameType);

        // For example, game type 2 reads the key RuleSet2.
        string key = "RuleSet" + gameType;

        if (!PlayerPrefs.HasKey(key))
        {
            // When no set is stored, the defaults go into the ruleSet field and SaveRuleSet stores
            // them under this same key, since it reads the game type just written to PlayerPrefs.
            ruleSet = DefaultRules.Get(gameType);
            SaveRuleSet(false);
        }


        //First run

        if (isFirstRun)
        {
            // Only on the first run, the other preferences get their starting values and the
            // first-run and game-type panels are opened; later runs only initialize the game-type
            // panel.
            Tools.SetBoolPlayerPref(Key.isLandscape, false);
            PlayerPrefs.SetInt(Key.sound, SoundManager.SOUND_ON);
            Tools.SetBoolPlayerPref(Key.powerSaving, false);
            PlayerPrefs.SetInt(Key.animationSpeed, 1);
            PlayerPrefs.SetInt(Key.difficulty, 0);
            PlayerPrefs.SetInt(Key.sort, 2);
            Tools.SetBoolPlayerPref(Key.isAutoTurn, false);

            PlayerPrefs.SetString(Key.playerName, gm.localizationManager.GetLocalizedValue(Key.player));
            PlayerPrefs.SetString(Key.botName1, gm.localizationManager.GetLocalizedValue(Key.flint));
            PlayerPrefs.SetString(Key.botName2, gm.localizationManager.GetLocalizedValue(Key.silver));
            PlayerPrefs.SetString(Key.botName3, gm.localizationManager.GetLocalizedValue(Key.pew));

            PlayerPrefs.SetInt(Pref.deck, 0);
            PlayerPrefs.SetInt(Pref.back, 0);
            PlayerPrefs.SetInt(Pref.background, 0);

            isFirstRun = false;

            GameManager.instance.firstRunPanel.Open();
            GameManager.instance.gameTypePanel.Open();
        }
        else
        {
            gm.gameTypePanel.Initialize();
        }

        // The result is always parsed from the stored string, so freshly written defaults also
        // come back as a new object.
        return JsonUtility.FromJson<RuleSet>(PlayerPrefs.GetString(key));
    }

    public void SaveRuleSet(bool removeSave)
    {
        if (removeSave)
        {
            // RuleDropdown and RuleInputField pass true, so any rule edit clears the Pref.isSave
            // flag; default seeding and ClearEmptySpecialRules pass false.
            Tools.SetBoolPlayerPref(Pref.isSave, false);
        }

        panelSettings.isRulesChanged = true;

        // The key uses the game type stored in PlayerPrefs, not the gameType field.
        PlayerPrefs.SetString("RuleSet" + PlayerPrefs.GetInt(Key.gameType), JsonUtility.ToJson(ruleSet));
    }


    //SETTINGS
    void SetRulesinSettings()
    {
        // All game-type rows are hidden first. Then type 0 hides the scoring tab, 1 shows final
        // score to win and doubling, 2 shows final score and zeroing, and 3 shows the round count;
        // any other value shows none of them.
        ruleFinalScore.SetActive(false);
        ruleFinalScoreToWin.SetActive(false);
        ruleNRounds.SetActive(false);
        ruleDoubleIfLastCardTrump.SetActive(false);
        ruleZeroingScore.SetActive(false);
        panelSettings.btnScoringRules.gameObject.SetActive(true);

        if (gameType == 0)
        {
            panelSettings.btnScoringRules.gameObject.SetActive(false);
        }
        else if (gameType == 1)
        {
            ruleFinalScoreToWin.SetActive(true);
            ruleDoubleIfLastCardTrump.SetActive(true);
        }
        else if (gameType == 2)
        {
            ruleFinalScore.SetActive(true);
            ruleZeroingScore.SetActive(true);
        }
        else if (gameType == 3)
        {
            ruleNRounds.SetActive(true);
        }

        if (ruleSet.isJokers)
        {
            ruleCostJoker.SetActive(true);
            ruleColorJokers.SetActive(true);
        }
        else
        {
            ruleCostJoker.SetActive(false);
            ruleColorJokers.SetActive(false);
        }

        RefreshSpecialRules();
        addNewSpecialRule.RefreshOptions();
        addNewScoreRule.RefreshOptions();

        gm.eventManager.rulesChanged.Invoke();
    }




    //SPECIAL RULES

    public void RefreshSpecialRules()
    {
        // Every built object is destroyed and rebuilt from both lists. The index passed on is the
        // card's position in its own list, so score cards also count from 0.
        foreach (GameObject specialRule in specialRules)
        {
            Destroy(specialRule);
        }

        specialRules.Clear();

        for (int i = 0; i < ruleSet.specialCards.Count; i++)
        {
            AddRuleObject(ruleSet.specialCards[i], i);
        }

        for (int i = 0; i < ruleSet.scoreCards.Count; i++)
        {
            AddRuleObject(ruleSet.scoreCards[i], i);
        }
    }

    void AddRuleObject(SpecialCard specialCard, int n)
    {
        GameObject newRule;
        bool isScoreRule = isScoreSpecialRule(specialCard.rule);

        // Score rules go under panelScoring. Other rules go under panelSpecialCards, using the
        // plain prefab when parameter is -1 and the draw prefab otherwise.
        if (isScoreRule)
        {
            newRule = Instantiate(prefabSpecialScoreRule, panelScoring);
        }
        else if (specialCard.parameter == -1)
        {
            newRule = Instantiate(prefabSpecialRule, panelSpecialCards);
        }
        else
        {
            newRule = Instantiate(prefabSpecialDrawRule, panelSpecialCards);
        }

        newRule.GetComponent<RuleSpecialCard>().Set(specialCard, n, isScoreRule);

        specialRules.Add(newRule);

        // Keeps both add-rule controls after the rule objects created here.
        addNewSpecialRule.transform.SetAsLastSibling();
        addNewScoreRule.transform.SetAsLastSibling();
    }

    public bool isScoreSpecialRule(string rule)
    {
        if (rule == Key.scoreCard || rule == Key.subtractIfLastCard || rule == Key.scoreIfRemainCard || rule == Key.scoreIfRemainCards)
        {
            return true;
        }

        return false;
    }

    public void AddNewSpecialRule(int v)
    {
        // For example, v = 3 gives r_specialV3; only the three draw rules get parameter 1, which
        // selects the draw prefab in AddRuleObject.
        string rule = "r_specialV" + v;
        int parameter = -1;

        if (rule == Key.drawAndPassNext || rule == Key.drawAndTurnNext || rule == Key.drawPrevious)
        {
            parameter = 1;
        }

        // NX is a placeholder card, and its leading N marks the rule as empty for
        // ClearEmptySpecialRules.
        SpecialCard newCard = new SpecialCard(rule, "NX", parameter);
        ruleSet.specialCards.Add(newCard);

        // After Add the new card is last, so Count - 1 is its index.
        AddRuleObject(newCard, ruleSet.specialCards.Count - 1);
    }

    public void AddNewScoreRule(int v)
    {
        string rule = "r_scoreV" + v;

        SpecialCard newCard = new SpecialCard(rule, "NX", 0);
        ruleSet.scoreCards.Add(newCard);

        AddRuleObject(newCard, ruleSet.scoreCards.Count - 1);
    }

    public void ClearEmptySpecialRules()
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited. Each card string
        // must be at least one character long, since Substring(0, 1) throws on an empty one.
        for (int i = ruleSet.specialCards.Count - 1; i >= 0; i--)
        {
            if (ruleSet.specialCards[i].card.Substring(0, 1) == "N")
            {
                ruleSet.specialCards.RemoveAt(i);
            }
        }

        for (int i = ruleSet.scoreCards.Count - 1; i >= 0; i--)
        {
            if (ruleSet.scoreCards[i].card.Substring(0, 1) == "N")
            {
                ruleSet.scoreCards.RemoveAt(i);
            }
        }

        // Saves and rebuilds so the indices held by the UI objects match the shortened lists.
        SaveRuleSet(false);

        RefreshSpecialRules();
    }
}
