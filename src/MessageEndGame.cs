/*
 * Runs the end-of-game dialog. ShowWin, ShowGameOver and ShowDisconnectByTimeout activate the
 * object and set localized text, then start ShowMessage. That coroutine waits the pause time, may
 * show an interstitial ad, sets up the buttons, plays the win or lose sound and calls Show. Wins
 * and game-overs also add to per-mode, per-player-count counters in PlayerPrefs. isGameContinue
 * decides whether "watch match" is offered and whether leaving sends a leave-table message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MessageEndGame : MessageControl {

    [Header("Links")]
    public GameObject imageCup;
    public Text text;
    public Button btnWatchMatch;
    public Button btnNext;
    public Button btnMainMenu;
    public bool isActive;

    /// <summary>
    /// True only from ShowGameOver's argument; ShowWin and ShowDisconnectByTimeout set it false.
    /// </summary>
    private bool isGameContinue;
    private Table table;

    public override void Initialize() {
        base.Initialize();
        btnWatchMatch.onClick.AddListener(OnWatchMatchClick);
        btnNext.onClick.AddListener(OnButtonNextClick);
        btnMainMenu.onClick.AddListener(OnMainMenuClick);
    }

    public void ShowWin(bool isCommonWin, Table _table, int nPlayers) {
        if (!isInitialized) {
            Initialize();
        }
        gameObject.SetActive(true);
        this.table = _table;
        isGameContinue = false;
        if (isCommonWin) {
            text.text = gm.localizationManager.GetLocalizedValue("gbf_win");
        } else {
            text.text = gm.localizationManager.GetLocalizedValue("gbf_winoppleave");
        }
        imageCup.SetActive(true);
        // Win places the text higher (anchor y 0.7) than game over (0.3), because the cup image is
        // shown on a win.
        text.rectTransform.anchorMin = new Vector2(0.05f, 0.7f);
        isGameContinue = false;
        StartCoroutine(ShowMessage(true));
        SaveStatistics(table, nPlayers, true);
    }

    public void ShowGameOver(bool _isGameContinue, Table _table, int nPlayers, bool isSavedAlready) {
        if (!isInitialized) {
            Initialize();
        }
        gameObject.SetActive(true);
        this.table = _table;
        this.isGameContinue = _isGameContinue;
        text.text = gm.localizationManager.GetLocalizedValue("gbf_gameover");
        text.rectTransform.anchorMin = new Vector2(0.05f, 0.3f);
        GameOver();
        if (!isSavedAlready) {
            SaveStatistics(table, nPlayers, false);
        }
    }

    /// <summary>
    /// Sets neither table nor statistics, so a Next click afterwards uses whatever table an earlier
    /// call stored.
    /// </summary>
    public void ShowDisconnectByTimeout() {
        if (!isInitialized) {
            Initialize();
        }
        gameObject.SetActive(true);
        isGameContinue = false;
        text.text = gm.localizationManager.GetLocalizedValue("gbf_disconnectbytimeout");
        GameOver();
    }

    private void GameOver() {
        imageCup.SetActive(false);
        StartCoroutine(ShowMessage(false));
    }

    /// <summary>
    /// In multiplayer, Next is hidden unless ClientManager is on its default table. isActive turns
    /// true before Show runs.
    /// </summary>
    private IEnumerator ShowMessage(bool isWin) {
        yield return new WaitForSeconds(Settings.PauseTime());
        if (PlayerPrefs.HasKey(Key.showInterstitial) && Tools.GetBoolPlayerPref(Key.showInterstitial)) {
            StartCoroutine(AdMobManager.instance.ShowInterstitial());
        }
        if (isGameContinue) {
            btnWatchMatch.gameObject.SetActive(true);
        } else {
            btnWatchMatch.gameObject.SetActive(false);
        }
        isActive = true;
        if (GameManager.instance.isMultiplayer() && !ClientManager.instance.isDefault) {
            btnNext.gameObject.SetActive(false);
        } else {
            btnNext.gameObject.SetActive(true);
        }
        if (isWin) {
            gm.soundManager.PlayWinSound();
        } else {
            gm.soundManager.PlayLoseSound();
        }
        Show();
    }

    /// <summary>
    /// Keys are built from mode and player count: a two-player single win adds one to
    /// "statSingleWins2" and to "statSingleGames2". A loss adds only to the games key.
    /// </summary>
    private void SaveStatistics(Table table, int nPlayers, bool isWin) {
        string mode = table is SingleTable ? "Single" : "Multi";
        string strKeyWins = "stat" + mode + "Wins" + nPlayers;
        string strKeyGames = "stat" + mode + "Games" + nPlayers;
        if (isWin) {
            if (!PlayerPrefs.HasKey(strKeyWins)) {
                PlayerPrefs.SetInt(strKeyWins, 0);
            }
            PlayerPrefs.SetInt(strKeyWins, PlayerPrefs.GetInt(strKeyWins) + 1);
        }
        if (!PlayerPrefs.HasKey(strKeyGames)) {
            PlayerPrefs.SetInt(strKeyGames, 0);
        }
        PlayerPrefs.SetInt(strKeyGames, PlayerPrefs.GetInt(strKeyGames) + 1);
    }

    private void OnWatchMatchClick() {
        Hide();
    }
    
    /// <summary>
    /// In multiplayer it opens the main menu, leaves the table if the match is still running, then
    /// joins the default lobby with the current table's coverReturningTurn rule. In single play it
    /// starts a new game.
    /// </summary>
    private void OnButtonNextClick() {
        Hide();
        if (GameManager.instance.isMultiplayer()) {
            GameManager.instance.OpenMainMenu();
            if (isGameContinue) {
                ClientManager.instance.SendLeaveTable(false);
            }
            GameManager.instance.lobbyPanel.OpenAndJoinDefault(table.ruleSet.coverReturningTurn);
        } else {
            GameManager.instance.PlayNewSingle();
        }
    }

    public void OnMainMenuClick() {
        Hide();
        GameManager.instance.OpenMainMenu();
        if (GameManager.instance.isMultiplayer()) {
            if (isGameContinue) {
                ClientManager.instance.SendLeaveTable(false);
            }
            GameManager.instance.mainMenuPanel.OnMultiplayerClick();
        }
    }

    /// <summary>
    /// Makes the canvas transparent and non-interactive, clears isActive, then deactivates the
    /// object.
    /// </summary>
    public override void Hide() {
        if (!isInitialized) {
            Initialize();
        }
        this.isChangeColor = false;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0;
        isActive = false;
        gameObject.SetActive(false);
    }
}
