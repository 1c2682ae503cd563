/*
 * Drives one row of the special-card rule editor. The row shows a card on a button, a localized
 * rule text, and either a dropdown (type 1) or a numeric field (type 2) for the rule's parameter.
 * Set must be called with a SpecialCard before the row is used; it initializes on the first call
 * and fills every control. Edits write straight into the SpecialCard held in ruleControl.ruleSet.
 * The isListen flag is off while the code itself updates a control, so those updates are not taken
 * as user edits.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuleSpecialCard : MyMonoBehaviour {

    [Header("Parameters")]
    public int type; // 1 - карта, 2 - уникальное поле
    public bool isDropdown;

    [Header("Variables")]
    RuleControl ruleControl;
    PanelSettings panelSettings;
    Button button;
    Dropdown dropdown;
    InputField inputField;
    Button buttonUp;

    SpecialCard specialCard;
    int ruleNo;
    string rank;
    string suit;
    bool isInitialized;
    int parameter; // внутренний показатель, чтобы изменения с дропдауном сохранялись правильно
    bool isListen;
    bool isScoreRule; // правило из списка очковых карт

    public void Initialize () {
        SetGameManagerLink();
        ruleControl = GetComponentInParent<RuleControl>();
        panelSettings = GetComponentInParent<PanelSettings>();

        // Relies on the order of child Buttons: index 1 opens the card picker and index 2 moves
        // the row up, while index 0 is not used here.
        Button [] buttons = GetComponentsInChildren<Button>();
        button = buttons[1];
        button.onClick.AddListener(ButtonClicked);
        buttonUp = buttons[2];
        buttonUp.onClick.AddListener(ButtonUpClicked);
        if (type == 1) {
            dropdown = GetComponentInChildren<Dropdown>();
            dropdown.onValueChanged.AddListener(DropdownChanged);
        } else if (type == 2) {
            inputField = GetComponentInChildren<InputField>();
            inputField.onValueChanged.AddListener(InputFieldChanged);
        }
        isInitialized = true;
    }

    public void Set (SpecialCard _specialCard, int _ruleNo, bool _isScoreRule) {
        if (!isInitialized) { Initialize(); }

        specialCard = _specialCard;
        ruleNo = _ruleNo;
        isScoreRule = _isScoreRule;

        parameter = specialCard.parameter;
        // For example, a stored parameter of 3 selects dropdown index 2, and DropdownChanged adds
        // the 1 back.
        if (type == 1) { parameter--; } // чтобы не было отрицательных значений у параметра и все работало корректно

        string card = specialCard.card;
        // The card text is rank then suit. An empty card shows nothing (N and X), "7" has no suit,
        // and "TH" gives rank T and suit H; characters after the second are ignored.
        if (card == null || card.Length == 0) {
            rank = "N";
            suit = "X";
        } else if  (card.Length == 1) {
            rank = card.Substring(0,1);
            suit = "X";
        } else {
            rank = card.Substring(0,1);
            suit = card.Substring(1,1);
        }

        GetComponentInChildren<Text>().text = gm.localizationManager.GetLocalizedValue(specialCard.rule);
        ShowButtonText();

        // Controls are filled with isListen off, because assigning dropdown.value raises
        // onValueChanged and would otherwise save.
        isListen = false;
        if (type == 1) {
            isListen = false;
            SetDropdownOptions();
            dropdown.value = parameter;
            isListen = true;
        } else if (type == 2) {
            RefreshInputText();
        }

        if (panelSettings.type == 2) {
            buttonUp.gameObject.SetActive(false);
        } else {
            buttonUp.gameObject.SetActive(true);
        }
    }

    void RefreshInputText() {
        isListen = false;
        inputField.text = parameter.ToString();
        isListen = true;
    }

//----------------------------------------------------------------------------------------------------
    void ShowButtonText () {
        string text;
        
        // W is a joker: suit R gives a red star, B a black one, and any other suit shows both
        // stars.
        if (rank == "W") {
            if (suit == "R") { 
                text = "<color=red>★</color>";
            } else if (suit == "B") {
                text = "★";
            } else {
                text = "★<color=red>★</color>";
            }
        } else if (rank == "T") {
            text = "10";
        } else if (rank == "N") {
            text = string.Empty;
        } else {
            text = rank;
        }

        // For example, rank T with suit H becomes "<color=red>10♥</color>", while suit X adds no
        // symbol.
        if (suit == "S") {
            text = text + "♠";
        } else if (suit == "C") {
            text = text + "♣";
        } else if (suit == "D") {
            text = "<color=red>" + text + "♦</color>";
        } else if (suit == "H") {
            text = "<color=red>" + text + "♥</color>";
        }

        button.GetComponentInChildren<Text>().text = text;
    }

    void SetDropdownOptions() {
        System.Collections.Generic.List<string> options = new System.Collections.Generic.List<string>();
        for (int i = 0; i <= 7; i++) { // 7 - это максимальное возможное значение по количеству игроков
            options.Add(gm.localizationManager.GetLocalizedValue(Key.drawOption + "V" + i));
        }
        dropdown.options.Clear();
        dropdown.AddOptions(options);

        // увеличиваем высоту списка дропдауна, чтобы все варианты отображались
        RectTransform rectTransform = dropdown.template.GetComponent<RectTransform>();
        // The eight options give a height of (8 + 1) option heights plus 10, which leaves room for
        // one extra row.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, (options.Count + 1) * Const.HEIGHT_OF_DROPDOWN_OPTION + 10);
    }

    void ButtonClicked () {
        GameManager.instance.panelCS.Show(this, ruleControl.ruleSet, rank, suit);
    }

    void ButtonUpClicked() {
        // Row 0 is already first and cannot move up. For example, ruleNo 2 is removed and
        // reinserted at index 1, then the list is saved and the rows are rebuilt from it.
        if (ruleNo != 0) {
            // The list is chosen by the rule's kind through ruleControl, not by the isScoreRule
            // field.
            if (ruleControl.isScoreSpecialRule(specialCard.rule)) {
                ruleControl.ruleSet.scoreCards.Remove(specialCard);
                ruleControl.ruleSet.scoreCards.Insert(ruleNo-1, specialCard);
            } else {
                ruleControl.ruleSet.specialCards.Remove(specialCard);
                ruleControl.ruleSet.specialCards.Insert(ruleNo-1, specialCard);
            }
            ruleControl.SaveRuleSet(true);
            ruleControl.RefreshSpecialRules();
        }
    }

    void DropdownChanged (int v) {
        if (isListen) {
            // Turns the zero-based dropdown index back into the stored parameter.
            parameter = v + 1;
            specialCard.parameter = parameter;
            ruleControl.SaveRuleSet(true);
        }
    }

    public void CardChanged(string _rank, string _suit) {
        rank = _rank;
        // если выбрано пустое значение, то удаляем это правило
        if (rank == "N") { 
            if (isScoreRule) {
                ruleControl.ruleSet.scoreCards.Remove(specialCard);
            } else {
                ruleControl.ruleSet.specialCards.Remove(specialCard);
            }
            // Destroy is deferred to the end of the frame, so the SaveRuleSet below still runs.
            Destroy(gameObject);
        } else {
            suit = _suit;
            ShowButtonText();
            // The card is stored as rank plus suit, so "Q" and "S" give "QS", the form that Set
            // parses.
            specialCard.card = rank + suit;
        }
        ruleControl.SaveRuleSet(true);
    }

    void InputFieldChanged(string s) {
        // An empty field is skipped so it can be cleared while typing. Non-numbers and negative
        // values become 0; for example, "-3" or "abc" gives 0.
        if (isListen && s != string.Empty) {
            bool isNumeric = int.TryParse(s, out parameter);
            if (!isNumeric || parameter < 0) { parameter = 0; }
            specialCard.parameter = parameter;
            // Rewriting the text with isListen off keeps this handler from running again on its
            // own change.
            RefreshInputText();
        }
    }
}
