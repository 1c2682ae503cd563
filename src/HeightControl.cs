using UnityEngine;

/// <summary>
/// A row of the settings panels. PanelSettings sizes each tab's content from the RectTransform
/// heights of its active rows. Scene: on the row object, which has a RectTransform.
/// </summary>
public class HeightControl : MonoBehaviour
{
    /// <summary>
    /// Lines of text the row takes in landscape and in portrait (RuleDropdown scales its option
    /// list by it).
    /// </summary>
    [Header("Parameters")]
    public int nHorizontalStrings = 1;
    public int nVerticalStrings = 1;

    /// <summary>
    /// Takes the row out of the layout: height 0, and with deactivate the row is hidden too (a
    /// RuleToggle whose rule no card carries).
    /// </summary>
    public void Zeroize(bool deactivate)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 0);
        if (deactivate)
            gameObject.SetActive(false);
    }
}
