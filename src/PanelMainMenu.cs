using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start screen GameManager opens; the root of the panel tree. Scene: PanelControl convention
/// (this component on an always-active holder, the buttons inside `panel`). Button labels are
/// static (mm_play, mm_continue, mm_online, mm_settings, mm_gametype, mm_exit).
/// </summary>
public class PanelMainMenu : PanelControl
{
    [Header("Links")]
    public Button btnPlay;
    /// <summary>
    /// Shown only while a single game is saved (Pref.isSave).
    /// </summary>
    public Button btnContinue;
    public Button btnOnline;
    public Button btnSettings;
    public Button btnGameType;
    public Button btnExit;

    public override void Initialize()
    {
        base.Initialize();
        btnPlay.onClick.AddListener(OnPlayClick);
        btnContinue.onClick.AddListener(OnContinueClick);
        btnOnline.onClick.AddListener(OnMultiplayerClick);
        btnSettings.onClick.AddListener(OnSettingsClick);
        btnGameType.onClick.AddListener(OnGameTypeClick);
        btnExit.onClick.AddListener(OnExitClick);
    }

    public override void Activate()
    {
        base.Activate();
        // Checked on every return to the menu: a game ends, is saved or a rule change drops the save.
        btnContinue.gameObject.SetActive(Tools.GetBoolPlayerPref(Pref.isSave));
    }

    void OnPlayClick()
    {
        gm.PlayNewSingle();
    }

    void OnContinueClick()
    {
        gm.ContinueSingle();
    }

    /// <summary>
    /// Online play needs a name of the player's own: a refused name opens the name panel, filled
    /// with the current name. Otherwise the lobby opens before connecting, because the lobby is
    /// filled on connection only while it is shown.
    /// </summary>
    public void OnMultiplayerClick()
    {
        if (!isInitialized)
            Initialize();
        PanelPlayerName namePanel = gm.playerNamePanel;
        if (!namePanel.CheckNickname(Settings.PlayerName()))
        {
            namePanel.Open();
            namePanel.msg.text = gm.localizationManager.GetLocalizedValue("lbn_InputAnotherName");
            namePanel.inputField.text = Settings.PlayerName();
        }
        else
        {
            gm.lobbyPanel.Open();
            ClientManager.instance.ConnectToServer();
        }
    }

    void OnSettingsClick()
    {
        gm.settingsPanel.Open();
    }

    void OnGameTypeClick()
    {
        gm.gameTypePanel.Open();
    }

    void OnExitClick()
    {
        Application.Quit();
    }
}
