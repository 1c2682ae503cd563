using UnityEngine;

/// <summary>
/// Base of the messages shown over the gameboard (PenaltyControl, OrderedSuitControl,
/// MessageEndGame). Scene convention: this component sits on the message object itself, which
/// also carries a CanvasGroup; the message starts hidden (alpha 0, not interactable, not blocking
/// raycasts; MessageEndGame's object also starts inactive). Show and Hide only change the
/// CanvasGroup.
/// </summary>
public class MessageControl : MonoBehaviour
{
    /// <summary>
    /// True while the message is shown.
    /// </summary>
    [Header("Properties")]
    public bool isChangeColor;

    protected GameManager gm;
    protected CanvasGroup canvasGroup;
    protected bool isInitialized;

    /// <summary>
    /// Runs lazily: Table.ClearTable hides the messages before any was shown.
    /// </summary>
    public virtual void Initialize()
    {
        gm = GameManager.instance;
        canvasGroup = GetComponent<CanvasGroup>();
        isInitialized = true;
    }

    public void Show()
    {
        if (!isInitialized)
            Initialize();
        isChangeColor = true;
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    public virtual void Hide()
    {
        if (!isInitialized)
            Initialize();
        isChangeColor = false;
        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
