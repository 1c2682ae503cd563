/*
 * Runs the game board panel. The main menu and restart buttons each open a confirm object, and
 * only the confirm button acts. Activate raises the framerate, hides restart in multiplayer,
 * starts advertising and registers this panel as the panel tree root when no panel is active.
 * Deactivate restores the default framerate, hides the anti-click panel and hides the banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelGameboard : PanelControl {

    public GameObject antiClickPanel;

    public GameObject clockwiseDirection;
    public GameObject counterclockwiseDirection;

    public Button btnMainMenu;
    public GameObject exitConfirm;
    public Button btnMainMenuConfirm;

    public Button btnRestart;
    public GameObject restartConfirm;
    public Button btnRestartConfirm;

    public Button buttonPlay;
    private Color btnColorSD;
    private Color btnColorHD;

    public override void Initialize() {
        base.Initialize();
        btnMainMenu.onClick.AddListener(OnMainMenuClick);
        btnMainMenuConfirm.onClick.AddListener(OnMainMenuConfirm);
        btnRestart.onClick.AddListener(OnRestartClick);
        btnRestartConfirm.onClick.AddListener(OnRestartConfirm);
        // The two styles come from the inspector colours: HD from the main-menu button and SD from
        // the restart button. SetPerfomance then paints both buttons with one of them.
        btnColorHD = btnMainMenu.GetComponent<Image>().color;
        btnColorSD = btnRestart.GetComponent<Image>().color;
    }

    public override void Activate() {
        if (!isInitialized) {
            Initialize();
        }
        GameManager.instance.SwitchOnGoodFramerate();
        if (GameManager.instance.isMultiplayer()) {
            btnRestart.gameObject.SetActive(false);
        } else {
            btnRestart.gameObject.SetActive(true);
        }
        StartCoroutine(AdMobManager.instance.ShowAdvertising());
        panel.SetActive(true);
        if (GameManager.instance.activePanels.Count == 0) {
            GameManager.instance.SetPanelTree(true, this);
        }
    }

    public override void Deactivate() {
        if (!isInitialized) {
            Initialize();
        }
        Application.targetFrameRate = Const.defaultFramerate;
        panel.SetActive(false);
        antiClickPanel.SetActive(false);
        AdMobManager.instance.HideBanner();
    }

    public void ChangeDirection(bool isClockwise) {
        clockwiseDirection.SetActive(isClockwise);
        counterclockwiseDirection.SetActive(!isClockwise);
    }
    
    private void OnMainMenuClick() {
        exitConfirm.SetActive(true);
    }

    /// <summary>
    /// In multiplayer the table is left, with true passed, before the main menu opens.
    /// </summary>
    private void OnMainMenuConfirm() {
        exitConfirm.SetActive(false);
        if (GameManager.instance.isMultiplayer()) {
            ClientManager.instance.SendLeaveTable(true);
        }
        GameManager.instance.OpenMainMenu();
    }

    private void OnRestartClick() {
        restartConfirm.SetActive(true);
    }

    private void OnRestartConfirm() {
        restartConfirm.SetActive(false);
        GameManager.instance.PlayNewSingle();
    }

    /// <summary>
    /// Low performance also makes the play button fully opaque; otherwise it is shown at 0.8 alpha.
    /// </summary>
    public void SetPerfomance(bool isLow) {
        if (!isInitialized) {
            Initialize();
        }
        if (isLow) {
            btnMainMenu.GetComponent<Image>().color = btnColorSD;
            btnRestart.GetComponent<Image>().color = btnColorSD;
            buttonPlay.GetComponent<CanvasGroup>().alpha = 1;
        } else {
            btnMainMenu.GetComponent<Image>().color = btnColorHD;
            btnRestart.GetComponent<Image>().color = btnColorHD;
            buttonPlay.GetComponent<CanvasGroup>().alpha = 0.8f;
        }
    }
}
