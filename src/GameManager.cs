/*
 * Keeps one persistent manager object that holds the scene's panels, board parts and helper
 * managers, and routes navigation between them. Open panels form a stack in activePanels with the
 * top at index 0; SetPanelTree pushes and pops it, and the Escape key acts on the top entry. A
 * single-player game starts by adding a SingleTable component to this object, and ClearTable
 * removes the table and engine components again. Orientation, frame rate and power saving are read
 * from PlayerPrefs and applied at startup and when settings close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;



public class GameManager : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; a second manager destroys itself, so this always refers to the first one
	/// loaded.
	/// </summary>
	public static GameManager instance = null;
	[Header("Parameters")]
	public int rulesPanelHeightVertical;
	public int rulesPanelHeightHorizontal;

	[Header("Managers")]
	public SoundManager soundManager;
	public EventManager eventManager;
	public LocalizationManager localizationManager;
	public BadWordFilter badWordFilter;

    [Header("Links")]
	public DeckItem[] decks;
    public Sprite[] backs;
	public Sprite[] backgrounds;
	public Sprite shadow;
	public GameObject prefabClearCard;
    public Image desk;
    public Text debugText;
	public CanvasScaler canvasScaler;

	[Header("Panels")]
	public PanelGameboard gameBoardPanel;
	public PanelMainMenu mainMenuPanel;
	public PanelCardSelection panelCS;
	public PanelWaiting waitingPanel;
	public PanelSettings settingsPanel;
	public PanelControl helpPanel; // PanelHelp
	public PanelLobby lobbyPanel;
	public GameObject exitConfirmationPanel;
	public PanelPlayerName playerNamePanel;
	public PanelStatistics statistics;
	public PanelShop shop;
	public GameTypePanel gameTypePanel;
	public JoinTablePanel joinTablePanel;
	public PanelControl firstRunPanel;


	[Header("GameBoard")]
	public Hand[] hands;
	public Stack playPile;
	public Stack discardPile;
    public Stack tempPile;

	public MessageEndGame msgEndGame;
	public SuitSelectorControl suitSelector;
	public OrderedSuitControl orderedSuitControl;
	public PenaltyControl penaltyControl;

	[Header("Properties")]
	public bool isActiveGame = false;
    public bool isGameSave;
	public RuleControl ruleControl;
	/// <summary>
	/// Index 0 is the visible, active panel. The entries below it are deactivated, not closed.
	/// </summary>
	public List<PanelControl> activePanels = new List<PanelControl>();
	// Screen.orientation with resolutionDialogSetting = HiddenByDefault, should not be used for determining orientation in portrait mode.
	public bool isLandscapeOrientation;

/////////////////////////////////////////////////////////////////////////////////////////////////////////////////////////


	// Awake is always called before any Start functions
    void Awake() {
		// Check if instance already exists
        if (instance == null) 
            instance = this; // if not, set instance to this
        else if (instance != this) { // If instance already exists and it's not this:
            // Returning right after Destroy stops the duplicate from running the rest of the
            // setup.
            Destroy(gameObject); // Destroy this -- enforce singleton pattern, meaning there can only ever be on (i.e no duplicate game managers when loading new scene)
            return;
        }
        DontDestroyOnLoad(gameObject); // Sets this to not be destroyed when reloading scene

        localizationManager = new LocalizationManager();
        localizationManager.Load();
        badWordFilter = new BadWordFilter ();

		Screen.sleepTimeout = SleepTimeout.NeverSleep; 
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = Const.defaultFramerate;

		// On first launch the orientation pref defaults to portrait.
		if (! PlayerPrefs.HasKey(Key.isLandscape)) 
			Tools.SetBoolPlayerPref(Key.isLandscape, false);
		isLandscapeOrientation = Tools.GetBoolPlayerPref(Key.isLandscape);
		ruleControl = settingsPanel.GetComponent<RuleControl>();
    }

    void Start() {
		OpenMainMenu();
		ruleControl.Initialize();
		// PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install shows the first
		// background.
		desk.sprite = backgrounds[PlayerPrefs.GetInt(Pref.background)];
		soundManager.RefreshSettings();
		ChangeOrientation();
		SetPerfomance();
	}

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) { // на android кнопка BACK
			// Escape goes first to an open waiting panel, then to the top of a stacked panel, then
			// quits from the main menu. On the board it toggles the exit confirmation, or leaves
			// through the end-of-game message when that is showing.
			if(waitingPanel.panel != null && waitingPanel.panel.activeSelf) 
				waitingPanel.EscapePressed();
			else if (activePanels.Count > 1) 
                activePanels[0].EscapePressed();
			else if (activePanels[0] == mainMenuPanel)
				Application.Quit();

            else if (activePanels[0] == gameBoardPanel) {
                if (exitConfirmationPanel.activeSelf)
                    exitConfirmationPanel.SetActive(false);
                else if (msgEndGame.isActive)
					msgEndGame.OnMainMenuClick();
                else
                    exitConfirmationPanel.SetActive(true);
            }
        }
    }



	public void OpenMainMenu() {
        ClearActivePanels();
        ClearTable();
        mainMenuPanel.Open();
    }

	public void OpenGameboard() {
        ClearActivePanels();
        gameBoardPanel.Open();
    }

    void ClearActivePanels() {
        // The loop ends only if each Close call removes the panel from activePanels.
        while (activePanels.Count > 0) 
            activePanels[0].Close();
    }

    public void SetPanelTree(bool isAdd, PanelControl panel) {
        // On push, the old top is deactivated before the new panel is inserted above it.
        if (isAdd) {
            if (activePanels.Count > 0)
                activePanels[0].Deactivate();
            activePanels.Insert(0, panel);
            panel.Activate();
        }
        else {
            // The orientation is reapplied when the settings panel closes with a changed pref.
            if (panel == settingsPanel && Tools.GetBoolPlayerPref(Key.isLandscape) != isLandscapeOrientation)
                ChangeOrientation();

            // The pop always removes index 0, whichever panel is passed in.
            activePanels.RemoveAt(0);
            if (activePanels.Count > 0)
                activePanels[0].Activate();
        }
    }

    public void RemoveSavedGame() {
        Tools.SetBoolPlayerPref(Pref.isSave, false);
	}

	public void ContinueSingle() {
        PlaySingle();
	}

	public void PlayNewSingle() {
		Debug.Log("PlayNewSingle");
        Tools.SetBoolPlayerPref(Pref.isSave, false);
		ClearTable();
		PlaySingle();
    }

    public void PlaySingle() {
        bool isSave = Tools.GetBoolPlayerPref(Pref.isSave);
        Debug.Log("Start single game, isLoad = " + isSave);
        OpenGameboard();

        // The table component lives on this object, which is why ClearTable looks for it here.
        SingleTable table = gameObject.AddComponent<SingleTable>();
        table.PrepareHands(isSave);
    }



    public void ClearTable() {
        // The engine is destroyed together with the table, and only when a Table component is
        // present.
        if (GetComponent<Table>() != null) {
            Destroy(GetComponent<Table>());
            Destroy(GetComponent<GameEngine>());
        }
    }



    void ChangeOrientation() {
		isLandscapeOrientation = Tools.GetBoolPlayerPref(Key.isLandscape);
		// The canvas reference resolution is swapped to match, so the UI scales to the new aspect.
		if (! isLandscapeOrientation) {
			Screen.orientation = ScreenOrientation.Portrait;
			canvasScaler.referenceResolution = new Vector2(720, 1280);
		}
		else {
			Screen.orientation = ScreenOrientation.Landscape;
			canvasScaler.referenceResolution = new Vector2(1280, 720);
		}
		StartCoroutine(InvokeOrientationChange());
	}

	IEnumerator InvokeOrientationChange() {
		// Listeners hear of the change one second after the orientation is set.
		yield return new WaitForSeconds(1);
		eventManager.OrientationChanged();
	}

	public void PressMainMenuButton() {
        exitConfirmationPanel.SetActive(true);
	}

    public bool isMultiplayer() {
        // Detected only by the presence of a ClientTable component.
        if (GetComponent<ClientTable>() != null)
            return true;
        else
            return false;
    }

	public Table Table() {
		return GetComponent<Table>();
	}

	public void SwitchOnGoodFramerate() {
		// Power saving caps the frame rate at 30, otherwise at 60; Awake starts from
		// Const.defaultFramerate.
		if (Tools.GetBoolPlayerPref(Key.powerSaving))
			Application.targetFrameRate = 30;
		else
			Application.targetFrameRate = 60;
	}

	public void SetPerfomance() {
		bool isActive = Tools.GetBoolPlayerPref(Key.powerSaving);
		foreach (Hand h in hands)
			h.SetPerfomance(isActive);
		gameBoardPanel.SetPerfomance(isActive);
	}
}
