using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings panel (PanelSettings and RuleControl on one holder): five tabs, each a scroll view
/// whose content holds the rows; every row is named as its key and carries a HeightControl. Also
/// the three special-rule row prefabs and the card selection popup.
/// </summary>
public static partial class ClientScene
{
    static void Settings(GameObject canvas)
    {
        GameObject panel;
        PanelSettings settings = Ui.Panel<PanelSettings>(canvas, "Settings", out panel);
        RuleControl rules = settings.gameObject.AddComponent<RuleControl>();
        gm.settingsPanel = settings;

        GameObject tabs = Ui.Obj(panel, "Tabs", 0, 580, 720, 80);
        settings.btnSettings = Ui.Button(tabs, "BtnSettings", "Settings");
        settings.btnMainRules = Ui.Button(tabs, "BtnMainRules", "Main rules");
        settings.btnSpecialCards = Ui.Button(tabs, "BtnSpecialCards", "Special cards");
        settings.btnSpecialRules = Ui.Button(tabs, "BtnSpecialRules", "Special rules");
        settings.btnScoringRules = Ui.Button(tabs, "BtnScoringRules", "Scoring");

        GameObject content;
        settings.pnlSettings = Ui.Scroll(panel, "PnlSettings", out content);
        NameRow(content, Key.playerName);
        NameRow(content, Key.botName1);
        NameRow(content, Key.botName2);
        NameRow(content, Key.botName3);
        Switch<RuleSwitch>(content, Key.sound, 2, 2);
        Switch<RuleSwitchDeck>(content, Pref.deck, gm.decks.Length - 1, 0);
        Switch<RuleSwitchBack>(content, Pref.back, gm.backs.Length - 1, 0);
        Switch<RuleSwitchBackground>(content, Pref.background, gm.backgrounds.Length - 1, 0);
        DropdownRow(content, Key.animationSpeed, 2, 1);
        DropdownRow(content, Key.difficulty, 2, 0);
        DropdownRow(content, Key.sort, 2, 2);
        ToggleRow(content, Key.isLandscape, false);
        ToggleRow(content, Key.powerSaving, false);
        ToggleRow(content, Key.isAutoTurn, false);

        settings.pnlMainRules = Ui.Scroll(panel, "PnlMainRules", out content);
        DropdownRow(content, Key.nPlayers, 2, 0);
        rules.ruleFinalScore = InputRow(content, Key.finalScore, "101");
        rules.ruleFinalScoreToWin = InputRow(content, Key.finalScoreToWin, "500");
        rules.ruleNRounds = InputRow(content, Key.nRounds, "5");
        DropdownRow(content, Key.deckSize, 5, 0);
        ToggleRow(content, Key.useJokers, false);
        DropdownRow(content, Key.nDealCards, 7, 2);
        DropdownRow(content, Key.firstCard, 2, 0);
        DropdownRow(content, Key.ifNoMove, 2, 0);
        ToggleRow(content, Key.secondShuffle, true);

        settings.pnlSpecialCards = Ui.Scroll(panel, "PnlSpecialCards", out content);
        rules.panelSpecialCards = content.transform;
        rules.addNewSpecialRule = AddRuleRow(content, "AddSpecialRule", false);

        settings.pnlSpecialRules = Ui.Scroll(panel, "PnlSpecialRules", out content);
        ToggleRow(content, Key.stackSkip, false);
        ToggleRow(content, Key.stackDraw, false);
        ToggleRow(content, Key.coverReturningTurn, false);
        ToggleRow(content, Key.oneTurnSameRank, false);
        ToggleRow(content, Key.oneTurnMarriage, false);
        ToggleRow(content, Key.denyReorder, false);
        rules.ruleColorJokers = ToggleRow(content, Key.colorJokers, false);
        ToggleRow(content, Key.lastTrumpsDiscardTogether, false);

        settings.pnlScoringRules = Ui.Scroll(panel, "PnlScoringRules", out content);
        rules.ruleCostJoker = InputRow(content, Key.costJoker, "50");
        InputRow(content, Key.costA, "11");
        InputRow(content, Key.costK, "4");
        InputRow(content, Key.costQ, "3");
        InputRow(content, Key.costJ, "2");
        rules.ruleDoubleIfLastCardTrump = ToggleRow(content, Key.doubleIfLastCardTrump, false);
        rules.ruleZeroingScore = ToggleRow(content, Key.zeroingScore, false);
        rules.panelScoring = content.transform;
        rules.addNewScoreRule = AddRuleRow(content, "AddScoreRule", true);

        // The first tab shows at start.
        settings.pnlMainRules.SetActive(false);
        settings.pnlSpecialCards.SetActive(false);
        settings.pnlSpecialRules.SetActive(false);
        settings.pnlScoringRules.SetActive(false);

        settings.btnOk = Ui.Button(panel, "BtnOk", "OK");
        Ui.Place(settings.btnOk.gameObject, 0, -600, 200, 70);

        rules.prefabSpecialRule = SpecialRulePrefab("SpecialRule", 0);
        rules.prefabSpecialDrawRule = SpecialRulePrefab("SpecialDrawRule", 1);
        rules.prefabSpecialScoreRule = SpecialRulePrefab("SpecialScoreRule", 2);
    }

    /// <summary>
    /// A settings row named as its key, with a HeightControl and a description Text first (the
    /// rows fill it from the localization when they wake).
    /// </summary>
    static GameObject Row(GameObject content, string key)
    {
        GameObject row = Ui.Obj(content, key);
        Ui.Size(row, 680, 60);
        row.AddComponent<HeightControl>();
        Ui.Text(row, "Description", string.Empty);
        return row;
    }

    static GameObject DropdownRow(GameObject content, string key, int maxValue, int defaultValue)
    {
        GameObject row = Row(content, key);
        RuleDropdown rule = row.AddComponent<RuleDropdown>();
        rule.rule = key;
        rule.maxValue = maxValue;
        rule.defaultValue = defaultValue;
        Ui.Dropdown(row, "Dropdown");
        return row;
    }

    static GameObject ToggleRow(GameObject content, string key, bool defaultValue)
    {
        GameObject row = Row(content, key);
        RuleToggle rule = row.AddComponent<RuleToggle>();
        rule.rule = key;
        rule.defaultValue = defaultValue;
        Ui.Toggle(row, "Toggle", null);
        return row;
    }

    static GameObject InputRow(GameObject content, string key, string defaultValue)
    {
        GameObject row = Row(content, key);
        RuleInputField rule = row.AddComponent<RuleInputField>();
        rule.rule = key;
        rule.defaultValue = defaultValue;
        Ui.Input(row, "Input");
        return row;
    }

    static void NameRow(GameObject content, string key)
    {
        InputRow(content, key, string.Empty);
    }

    /// <summary>
    /// A switch named as its PlayerPrefs key: arrows "RuleLeftButton" and "RuleRightButton" wired
    /// to DecreaseValue and IncreaseValue; the value shows as a Text, or as a picture for the deck,
    /// back and table switches.
    /// </summary>
    static T Switch<T>(GameObject content, string key, int maxValue, int defaultValue) where T : RuleSwitch
    {
        GameObject row = Row(content, key);
        T rule = row.AddComponent<T>();
        rule.minValue = 0;
        rule.maxValue = maxValue;
        rule.defaultValue = defaultValue;
        rule.isRealValue = false;
        rule.textDescription = row.GetComponentInChildren<Text>(true);
        Ui.Button(row, "RuleLeftButton", "<", rule.DecreaseValue);
        if (typeof(T) == typeof(RuleSwitch))
        {
            rule.textValue = Ui.Text(row, "Value", string.Empty);
        }
        else
        {
            Image preview = Ui.Image(row, "Preview");
            if (rule is RuleSwitchDeck deck)
                deck.image = preview;
            else if (rule is RuleSwitchBack back)
                back.image = preview;
            else if (rule is RuleSwitchBackground background)
                background.image = preview;
        }
        Ui.Button(row, "RuleRightButton", ">", rule.IncreaseValue);
        return rule;
    }

    static AddRuleControl AddRuleRow(GameObject content, string name, bool isScore)
    {
        GameObject row = Ui.Obj(content, name);
        Ui.Size(row, 680, 60);
        row.AddComponent<HeightControl>();
        AddRuleControl add = row.AddComponent<AddRuleControl>();
        add.isScore = isScore;
        add.dropdown = Ui.Dropdown(row, "Dropdown");
        return add;
    }

    /// <summary>
    /// A special-card rule row: its buttons in order are the rule name, the card (opens the card
    /// selection) and "up"; the first Text is the rule name. Type 1 (draw rules) adds the draw
    /// count dropdown, type 2 (score rules) the points field.
    /// </summary>
    static GameObject SpecialRulePrefab(string name, int type)
    {
        GameObject row = Ui.Obj(prefabs, name);
        Ui.Size(row, 680, 60);
        row.AddComponent<HeightControl>();
        RuleSpecialCard rule = row.AddComponent<RuleSpecialCard>();
        rule.type = type;
        rule.isDropdown = type == 1;
        Ui.Button(row, "RuleName", string.Empty);
        Ui.Button(row, "CardButton", string.Empty);
        Ui.Button(row, "UpButton", "▲");
        if (type == 1)
            Ui.Dropdown(row, "Dropdown");
        else if (type == 2)
            Ui.Input(row, "Input");
        return row;
    }

    /// <summary>
    /// The card selection popup: a toggle per rank named by it (and "N", the empty rule, which
    /// removes the rule), a toggle per suit named by it ("X" for any suit), OK and Cancel.
    /// </summary>
    static void CardSelection(GameObject canvas)
    {
        GameObject panel;
        PanelCardSelection selection = Ui.Panel<PanelCardSelection>(canvas, "CardSelection", out panel);
        gm.panelCS = selection;
        Ui.Text(panel, "Title", "Choose the card");

        GameObject ranks = Ui.Obj(panel, "Ranks");
        string[] rankLabels = { "A", "K", "Q", "J", "10", "9", "8", "7", "6", "5", "4", "3", "2", "★" };
        selection.togglesRank = new Toggle[Const.RANKS.Length + 1];
        for (int i = 0; i < Const.RANKS.Length; i++)
            selection.togglesRank[i] = Ui.Toggle(ranks, Const.RANKS[i], rankLabels[i]);
        selection.toggleEmptyRule = Ui.Toggle(ranks, "N", "No card (remove the rule)");
        selection.togglesRank[Const.RANKS.Length] = selection.toggleEmptyRule;

        GameObject suits = Ui.Obj(panel, "Suits");
        string[] suitNames = { "S", "C", "D", "H", "R", "B", "X" };
        string[] suitLabels = { "♠", "♣", "♦", "♥", "Red", "Black", "Any suit" };
        selection.togglesSuit = new Toggle[suitNames.Length];
        for (int i = 0; i < suitNames.Length; i++)
            selection.togglesSuit[i] = Ui.Toggle(suits, suitNames[i], suitLabels[i]);
        selection.toggleSuitX = selection.togglesSuit[suitNames.Length - 1];

        selection.btnOk = Ui.Button(panel, "BtnOk", "OK");
        selection.btnCancel = Ui.Button(panel, "BtnCancel", "Cancel");
    }
}
