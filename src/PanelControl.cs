using UnityEngine;

/// <summary>
/// Base of every panel. Scene convention: this component sits on an always-active holder
/// GameObject; <see cref="panel"/> is the child that holds the panel's UI and is inactive at start.
/// Activate and Deactivate show and hide <see cref="panel"/>, so the holder can run coroutines
/// while the panel is hidden. Open pushes the panel onto GameManager's panel tree (activePanels,
/// index 0 is the visible panel) and Close pops it.
/// </summary>
public class PanelControl : MonoBehaviour
{
    [Header("Links")]
    public GameObject panel;

    protected GameManager gm;
    protected bool isInitialized;

    /// <summary>
    /// Runs lazily from the first Open, Activate or Deactivate; subclasses add their listeners
    /// after calling base.Initialize().
    /// </summary>
    public virtual void Initialize()
    {
        gm = GameManager.instance;
        isInitialized = true;
    }

    public void Open()
    {
        if (!isInitialized)
            Initialize();
        gm.SetPanelTree(true, this);
    }

    /// <summary>
    /// Hides the panel and pops it from the panel tree; the panel below it is shown again.
    /// </summary>
    public virtual void Close()
    {
        if (!isInitialized)
            Initialize();
        Deactivate();
        // SetPanelTree(false, …) removes activePanels[0], so it is used only when this panel is on top.
        if (gm.activePanels.Count > 0 && gm.activePanels[0] == this)
            gm.SetPanelTree(false, this);
        else
            gm.activePanels.Remove(this);
    }

    public virtual void Activate()
    {
        if (!isInitialized)
            Initialize();
        panel.SetActive(true);
    }

    public virtual void Deactivate()
    {
        if (!isInitialized)
            Initialize();
        panel.SetActive(false);
    }

    /// <summary>
    /// The Escape (Android Back) key on the top panel closes it.
    /// </summary>
    public virtual void EscapePressed()
    {
        Close();
    }
}
