/*
 * Runs a tabbed settings window in which five buttons each show one of five panels. A click first
 * hides every panel and greys every button, then shows its own panel and highlights its own
 * button. Initialize builds the buttons and panels arrays in matching order, so DisablePanels and
 * AdjustHeightOfPanels work only after it has run. isRulesChanged is cleared on Activate, set by
 * RuleControl.SaveRuleSet, and checked on OK to decide whether rulesClosedAndChanged is raised.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSettings : PanelControl
{
    public Button btnSettings;
    public Button btnMainRules;
    public Button btnSpecialCards;
    public Button btnSpecialRules;
    public Button btnScoringRules;
    public Button btnOk;

    public GameObject pnlSettings;
    public GameObject pnlMainRules;
    public GameObject pnlSpecialCards;
    public GameObject pnlSpecialRules;
    public GameObject pnlScoringRules;

    public Color activeColor;
    public Color inactiveColor;
    Color inactiveTextColor;

    public Button[] buttons;
    public GameObject[] panels;

    //Properties
    [Header("Variables")]
    public int type;
    public bool isRulesChanged;


    public override void Initialize()
    {
        base.Initialize();

        buttons = new Button[] { btnSettings, btnMainRules, btnSpecialCards, btnSpecialRules, btnScoringRules };
        panels = new GameObject[] { pnlSettings, pnlMainRules, pnlSpecialCards, pnlSpecialRules, pnlScoringRules };

        // Replaces whatever activeColor was set in the Inspector.
        activeColor = Tools.ConvertColor(0, 0, 0, 150);
        // The inactive colors are read from btnSettings before SetButtonActive recolors it below;
        // reversing the order would store the active colors as the inactive ones.
        inactiveColor = btnSettings.image.color;
        inactiveTextColor = btnSettings.GetComponentInChildren<Text>().color;

        SetButtonActive(btnSettings);

        btnSettings.onClick.AddListener(OnButtonSettingsClick);
        btnMainRules.onClick.AddListener(OnButtonMainRulesClick);
        btnSpecialCards.onClick.AddListener(OnButtonSpecialCardsClick);
        btnSpecialRules.onClick.AddListener(OnButtonSpecialRulesClick);
        btnScoringRules.onClick.AddListener(OnButtonScoringRulesClick);

        btnOk.onClick.AddListener(OnOkClick);

    }

    void SetButtonActive(Button button)
    {
        button.image.color = activeColor;
        // The text color is set on the first Text found under the button.
        button.GetComponentInChildren<Text>().color = Color.white;
    }

    public override void Activate()
    {
        base.Activate();
        isRulesChanged = false;
        // Heights are recomputed on each Activate, so the scroll content fits the rows present at
        // that moment.
        AdjustHeightOfPanels();
    }

    //Events

    void OnButtonSettingsClick()
    {
        DisablePanels();
        pnlSettings.SetActive(true);
        SetButtonActive(btnSettings);
    }

    public void OnButtonMainRulesClick()
    {
        DisablePanels();
        pnlMainRules.SetActive(true);
        SetButtonActive(btnMainRules);
    }

    void OnButtonSpecialCardsClick()
    {
        DisablePanels();
        pnlSpecialCards.SetActive(true);
        SetButtonActive(btnSpecialCards);
    }

    void OnButtonSpecialRulesClick()
    {
        DisablePanels();
        pnlSpecialRules.SetActive(true);
        SetButtonActive(btnSpecialRules);
    }

    void OnButtonScoringRulesClick()
    {
        DisablePanels();
        pnlScoringRules.SetActive(true);
        SetButtonActive(btnScoringRules);
    }

    void OnOkClick()
    {
        // RuleControl must sit on the same GameObject; it drops rules still holding a placeholder
        // card and saves before the panel closes.
        GetComponent<RuleControl>().ClearEmptySpecialRules();
        Close();

        if(isRulesChanged) {
            gm.eventManager.rulesClosedAndChanged.Invoke();
        }

    }

    void DisablePanels()
    {

        foreach (GameObject o in panels)
        {
            o.SetActive(false);
        }

        foreach (Button b in buttons)
        {
            b.image.color = inactiveColor;
            b.GetComponentInChildren<Text>().color = inactiveTextColor;
        }
    }

    public void AdjustHeightOfPanels()
    {
        foreach (GameObject p in panels)
        {
            HeightControl[] hcs = p.GetComponentsInChildren<HeightControl>();

            // Content height is 100 plus each HeightControl's height and 10 of spacing; for
            // example, three rows of 80 give 100 + 3 × 90 = 370.
            float size = 100;

            foreach (HeightControl hc in hcs)
            {
                size += hc.GetComponent<RectTransform>().sizeDelta.y + 10;
            }

            // Every panel must carry a ScrollRect; its content RectTransform keeps its width and
            // takes the new height.
            RectTransform panelRect = p.GetComponent<ScrollRect>().content;
            panelRect.sizeDelta = new Vector2(panelRect.sizeDelta.x, size);
        }
    }
}
