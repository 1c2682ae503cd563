using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlay shown over the other panels while online play waits (creating or joining a table,
/// connecting) or after it failed. It is not on the panel tree: GameManager.Update gives it the
/// Escape key while `panel` is shown. Scene: PanelControl convention, the holder placed last so
/// `panel` covers the other panels; button labels are static (wp_cancel, wp_start).
/// Messages: 0 creating a table, 1 joining, 2 connection lost, 3 wrong version,
/// 4 connecting, 5 reconnect failed, 6 join refused.
/// </summary>
public class PanelWaiting : PanelControl
{
    [Header("Links")]
    public Text message;
    /// <summary>
    /// "Waiting for opponents: n/of", shown once the table is joined.
    /// </summary>
    public Text waitingOpponents;
    /// <summary>
    /// Shown while something is under way, hidden for a final notice (wrong version, reconnect
    /// failed, join refused).
    /// </summary>
    public GameObject waitingIndicator;
    public Button btnCancel;
    /// <summary>
    /// Offered to the table's creator once enough players joined to start.
    /// </summary>
    public Button btnStart;

    int messageNo;
    bool isTableJoined;

    public override void Initialize()
    {
        base.Initialize();
        btnCancel.onClick.AddListener(OnCancelClick);
        btnStart.onClick.AddListener(OnStartClick);
    }

    /// <summary>
    /// isWaiting: true while the action is under way (0, 1, 2, 4), false for a final notice
    /// (3, 5, 6). Cancel is always offered, except while creating or joining until the server
    /// confirms the table: the server can't be asked to cancel before then.
    /// </summary>
    public void Show(int n, bool isWaiting)
    {
        if (!isInitialized)
            Initialize();
        messageNo = n;
        isTableJoined = false;
        message.text = gm.localizationManager.GetLocalizedValue("wp_message" + n);
        waitingIndicator.SetActive(isWaiting);
        waitingOpponents.gameObject.SetActive(false);
        btnStart.gameObject.SetActive(false);
        btnCancel.interactable = CanCancel();
        Activate();
    }

    public bool isActive()
    {
        return panel.activeSelf;
    }

    /// <summary>
    /// Not on the panel tree: closing only hides the overlay.
    /// </summary>
    public override void Close()
    {
        Deactivate();
    }

    public override void EscapePressed()
    {
        OnCancelClick();
    }

    public void SetWaitingOpponents(int n, int of)
    {
        if (!isInitialized)
            Initialize();
        isTableJoined = true;
        waitingOpponents.text = string.Format(gm.localizationManager.GetLocalizedValue("wp_waiting"), n, of);
        waitingOpponents.gameObject.SetActive(true);
        btnCancel.interactable = CanCancel();
    }

    public void ShowStartButton(bool isShow)
    {
        if (!isInitialized)
            Initialize();
        btnStart.gameObject.SetActive(isShow);
    }

    bool CanCancel()
    {
        return (messageNo != 0 && messageNo != 1) || isTableJoined;
    }

    /// <summary>
    /// ClientManager.CancelWaiting leaves a joined table (back to the lobby) or, when not
    /// connected or after a failure (connecting, connection lost, wrong version, reconnect failed),
    /// stops the connection and opens the main menu. After a refused join it does nothing, so
    /// hiding the overlay leaves the user in the lobby.
    /// </summary>
    void OnCancelClick()
    {
        if (!CanCancel())
            return;
        ClientManager.instance.CancelWaiting();
        Close();
    }

    void OnStartClick()
    {
        ClientManager.instance.SendStartCustomGame();
    }
}
