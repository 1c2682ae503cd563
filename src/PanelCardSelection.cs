/*
 * Lets the player pick a rank and a suit for one special-card rule with two sets of toggles, and
 * each toggle's GameObject name is the value it stands for. Show stores the caller and the deck
 * options, then Refresh matches the toggles to rankSelected and suitSelected and hides the toggles
 * that the deck options or the chosen rank rule out. OK hands the pair back through
 * RuleSpecialCard.CardChanged. isListen is off while Refresh runs, so the isOn changes Refresh
 * makes are not taken as the player's choices.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCardSelection : PanelControl
{

    //Links
    [Header("Links")]
    public Toggle[] togglesRank;
    public Toggle[] togglesSuit;
    public Toggle toggleEmptyRule;
    public Toggle toggleSuitX;
    public Button btnOk;
    public Button btnCancel;

    //Properties
    [Header("Properties")]
    RuleSpecialCard ruleSpecialCard;
    bool isListen;
    string rankSelected;
    string suitSelected;

    int deckSize;
    bool isJokers;

    public override void Initialize()
    {
        base.Initialize();
        btnOk.onClick.AddListener(ButtonOkClicked);
        btnCancel.onClick.AddListener(ButtonCancelClicked);

        foreach (Toggle t in togglesRank)
        {
            // Each foreach pass captures its own t, so every listener reports its own toggle; the
            // bool argument is ignored.
            t.onValueChanged.AddListener(a => ToggleRankChanged(t));
        }

        foreach (Toggle t in togglesSuit)
        {
            t.onValueChanged.AddListener(a => ToggleSuitChanged(t));
        }
    }

    //Events

    void ToggleRankChanged(Toggle t)
    {
        if (isListen)
        {
            rankSelected = t.name;
            // Cleared before Refresh so the isOn writes inside it do not re-enter this handler.
            isListen = false;
            Refresh();
        }
    }

    void ToggleSuitChanged(Toggle t)
    {
        if (isListen)
        {
            suitSelected = t.name;
            isListen = false;
            Refresh();
        }
    }
    public void ButtonOkClicked()
    {
        ruleSpecialCard.CardChanged(rankSelected, suitSelected);
        Close();
    }

    void ButtonCancelClicked()
    {
        // Closes without calling CardChanged, so the rank and suit picked here are dropped.
        Close();
    }

    public void Show(RuleSpecialCard _ruleSpecialCard, RuleSet ruleSet, string rank, string suit)
    {
        // Show can be the first call on this panel, so listeners are added here while
        // isInitialized is false.
        if (!isInitialized) Initialize();

        ruleSpecialCard = _ruleSpecialCard;
        deckSize = ruleSet.deckSise;
        isJokers = ruleSet.isJokers;
        rankSelected = rank;
        suitSelected = suit;
        isListen = false;
        Refresh();
        Open();
    }

    public void Refresh()
    {
        //Ranks
        foreach (Toggle t in togglesRank)
        {
            if (t.name == rankSelected)
            {
                t.isOn = true;
            }
            else
            {
                t.isOn = false;
            }

            t.gameObject.SetActive(true);

            // deckSize 0, 1, 3 or 4 hides ranks 2 to 5, and 0 or 3 also hides 6; continue skips
            // the joker check for a rank already hidden.
            if (t.name == "2" || t.name == "3" || t.name == "4" || t.name == "5")
            {
                if (deckSize == 1 || deckSize == 4 || deckSize == 0 || deckSize == 3)
                {
                    t.gameObject.SetActive(false);
                    continue;
                }
            }

            if (t.name == "6")
            {
                if (deckSize == 0 || deckSize == 3)
                {
                    t.gameObject.SetActive(false);
                    continue;
                }
            }

            if (t.name == "W" && isJokers == false)
            {
                t.gameObject.SetActive(false);
            }
        }

        //Suits and jokers
        foreach (Toggle t in togglesSuit)
        {
            if (t.name == suitSelected)
            {
                t.isOn = true;
            }
            else
            {
                t.isOn = false;
            }

            t.gameObject.SetActive(true);

            // Rank W keeps only the R and B suit toggles, and any other rank hides R and B. If the
            // hidden toggle was the selected suit, the selection falls back to X; for example,
            // switching to W while H is chosen leaves suit X.
            if ((rankSelected == "W" && (t.name == "S" || t.name == "C" || t.name == "D" || t.name == "H")) ||
                (rankSelected != "W" && (t.name == "R" || t.name == "B")))
            {
                t.gameObject.SetActive(false);

                if (t.name == suitSelected)
                {
                    suitSelected = "X";
                    toggleSuitX.isOn = true;
                }
            }
        }

        isListen = true;
    }
}
