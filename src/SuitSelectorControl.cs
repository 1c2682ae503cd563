using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lets the human order a suit (GameState.OrderOfSuit). Scene: this component sits on the
/// selector object itself on the gameboard, inactive at start (Show and Hide activate it); four
/// suit buttons, named "S", "C", "D" and "H"; title ss_title (static).
/// </summary>
public class SuitSelectorControl : MonoBehaviour
{
    [Header("Links")]
    public Button btnSpades;
    public Button btnClubs;
    public Button btnDiamonds;
    public Button btnHearts;

    bool isInitialized;

    void Initialize()
    {
        btnSpades.onClick.AddListener(() => OnSuitClick("S"));
        btnClubs.onClick.AddListener(() => OnSuitClick("C"));
        btnDiamonds.onClick.AddListener(() => OnSuitClick("D"));
        btnHearts.onClick.AddListener(() => OnSuitClick("H"));
        isInitialized = true;
    }

    public void Show()
    {
        if (!isInitialized)
            Initialize();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnSuitClick(string suit)
    {
        Hide();
        GameManager.instance.Table().PressSuit(suit);
    }
}
