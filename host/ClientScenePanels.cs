/*
 * Builds the menu and online-play panels on the canvas. Each method makes one panel through
 * Ui.Panel, stores its control on the shared gm so GameManager can reach it, and fills that
 * control's buttons, texts and inputs. Every method reads gm, so Build must set gm before Canvas
 * calls them. The lobby's row template goes under the static prefabs root, which never activates.
 * Canvas calls Waiting last, so that overlay draws over everything built here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu panels and online play's panels: main menu, game type, lobby (with its table row
/// prefab and the new-table panel), joining a table, the online name and the waiting overlay.
/// </summary>
public static partial class ClientScene
{
    static void MainMenu(GameObject canvas)
    {
        GameObject panel;
        PanelMainMenu menu = Ui.Panel<PanelMainMenu>(canvas, "MainMenu", out panel);
        gm.mainMenuPanel = menu;
        menu.btnPlay = Ui.Button(panel, "BtnPlay", "Play");
        menu.btnContinue = Ui.Button(panel, "BtnContinue", "Continue");
        menu.btnOnline = Ui.Button(panel, "BtnOnline", "Play online");
        menu.btnSettings = Ui.Button(panel, "BtnSettings", "Settings");
        menu.btnGameType = Ui.Button(panel, "BtnGameType", "Game type");
        // Wired in the inspector: the help and statistics panels have no code of their own that opens them.
        Ui.Button(panel, "BtnHelp", "How to play", () => gm.helpPanel.Open());
        // Both lambdas read gm.helpPanel and gm.statistics at click time, not now. Canvas builds
        // the main menu before it creates those two panels, so reading the fields here would
        // capture null.
        Ui.Button(panel, "BtnStatistics", "Statistics", () => gm.statistics.Open());
        menu.btnExit = Ui.Button(panel, "BtnExit", "Exit");
    }

    static void GameType(GameObject canvas)
    {
        GameObject panel;
        GameTypePanel gameType = Ui.Panel<GameTypePanel>(canvas, "GameType", out panel);
        gm.gameTypePanel = gameType;
        Ui.Text(panel, "Title", "Choose the game");
        // Four labels give four buttons, BtnGameType0 to BtnGameType3. Each index in btnGameTypes
        // matches its label's position.
        string[] labels = { "Most wins", "Score bet", "Elimination", "Set rounds" };
        gameType.btnGameTypes = new Button[labels.Length];
        for (int i = 0; i < labels.Length; i++)
            gameType.btnGameTypes[i] = Ui.Button(panel, "BtnGameType" + i, labels[i]);
    }

    static void Lobby(GameObject canvas)
    {
        GameObject panel;
        PanelLobby lobby = Ui.Panel<PanelLobby>(canvas, "Lobby", out panel);
        gm.lobbyPanel = lobby;
        Ui.Text(panel, "Title", "Online tables");
        lobby.btnCreate = Ui.Button(panel, "BtnCreate", "Create a table");
        lobby.btnSettings = Ui.Button(panel, "BtnSettings", "Rules");
        lobby.btnClose = Ui.Button(panel, "BtnClose", "Close");
        lobby.toggleShowPrivate = Ui.Toggle(panel, "ToggleShowPrivate", "Show private tables");

        GameObject header = Ui.Obj(panel, "Header");
        Ui.Text(header, "Name", "Table");
        Ui.Text(header, "Players", "Players");
        Ui.Text(header, "Differences", "Different rules");
        GameObject content;
        // The rows are added under content, not under the scroll view. tablesPanel therefore holds
        // the content's transform, so listed tables land inside the scrolling area.
        Ui.Scroll(panel, "Tables", out content);
        lobby.tablesPanel = content.transform;

        // The lobby's first-run note starts hidden. Its OK button only deactivates the note again.
        GameObject firstRun = Ui.Hidden(panel, "LobbyFirstRun");
        firstRun.AddComponent<Image>();
        Ui.Text(firstRun, "Text", "Join a table or create your own. The number beside a table counts the rules that differ from yours.");
        Ui.Button(firstRun, "BtnOk", "OK", () => firstRun.SetActive(false));
        lobby.lobbyFirstRun = firstRun;

        // The row template is built under the prefabs root, so the template itself never wakes and
        // only its copies run.
        lobby.listedTablePrefab = ListedTablePrefab();

        // The new-table panel: its own PanelControl, its controls linked to the lobby.
        GameObject start;
        // The new-table panel is a sibling of the lobby on the canvas, not its child, so it shows
        // and hides separately and draws after the lobby. Only its fields live on the lobby.
        lobby.startNetworkGamePanel = Ui.Panel<PanelControl>(canvas, "StartNetworkGame", out start);
        Ui.Text(start, "Title", "New table");
        Ui.Text(start, "TableNameLabel", "Table name");
        lobby.tableName = Ui.Input(start, "TableName");
        Ui.Text(start, "PasswordLabel", "Password (optional)");
        lobby.password = Ui.Input(start, "Password");
        lobby.btnChangeRules = Ui.Button(start, "BtnChangeRules", "Change rules");
        lobby.btnStartGame = Ui.Button(start, "BtnStartGame", "Create");
        lobby.btnCancelStartGame = Ui.Button(start, "BtnCancel", "Cancel");
    }

    /// <summary>
    /// A listed table: child 0 is the button, whose children are the name, the players, the count
    /// of differing rules and the lock (shown for a password through its CanvasGroup).
    /// </summary>
    static GameObject ListedTablePrefab()
    {
        GameObject row = Ui.Obj(prefabs, "ListedTable");
        Ui.Size(row, 680, 60);
        row.AddComponent<ListedTableControl>();
        GameObject button = Ui.Button(row, "Button", null).gameObject;
        Ui.Text(button, "Name", string.Empty);
        Ui.Text(button, "Players", string.Empty);
        Ui.Text(button, "Differences", string.Empty);
        Image padlock = Ui.Image(button, "Lock", Sprite.Create("lock"));
        // The lock stays active but invisible at alpha 0, so a row can reveal it through the
        // CanvasGroup without reactivating anything.
        padlock.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        return row;
    }

    static void JoinTable(GameObject canvas)
    {
        GameObject panel;
        JoinTablePanel join = Ui.Panel<JoinTablePanel>(canvas, "JoinTable", out panel);
        gm.joinTablePanel = join;
        Ui.Text(panel, "Title", "Join the table");
        join.headMessage = Ui.Text(panel, "HeadMessage", string.Empty);
        join.differenceMessage = Ui.Text(panel, "DifferenceMessage", string.Empty);
        join.passwordDescription = Ui.Text(panel, "PasswordDescription", "Password").gameObject;
        join.input = Ui.Input(panel, "Input");
        join.wrongPassword = Ui.Text(panel, "WrongPassword", "Wrong password").gameObject;
        // The wrong-password line starts hidden and is shown only after a failed attempt.
        join.wrongPassword.SetActive(false);
        join.btnOk = Ui.Button(panel, "BtnOk", "Join");
        join.btnCancel = Ui.Button(panel, "BtnCancel", "Cancel");
    }

    static void PlayerName(GameObject canvas)
    {
        GameObject panel;
        PanelPlayerName name = Ui.Panel<PanelPlayerName>(canvas, "PlayerName", out panel);
        gm.playerNamePanel = name;
        Ui.Text(panel, "Title", "Choose your name for online play");
        name.inputField = Ui.Input(panel, "InputField");
        name.msg = Ui.Text(panel, "Msg", string.Empty);
        name.btnOK = Ui.Button(panel, "BtnOK", "OK");
        name.btnCancel = Ui.Button(panel, "BtnCancel", "Cancel");
    }

    static void Waiting(GameObject canvas)
    {
        GameObject panel;
        PanelWaiting waiting = Ui.Panel<PanelWaiting>(canvas, "Waiting", out panel);
        gm.waitingPanel = waiting;
        waiting.message = Ui.Text(panel, "Message", string.Empty);
        waiting.waitingIndicator = Ui.Image(panel, "WaitingIndicator", Sprite.Create("spinner")).gameObject;
        waiting.waitingOpponents = Ui.Text(panel, "WaitingOpponents", string.Empty);
        // At start only the message, the spinner and Cancel are visible. The opponents line and
        // Start now stay inactive until something turns them on.
        waiting.waitingOpponents.gameObject.SetActive(false);
        waiting.btnStart = Ui.Button(panel, "BtnStart", "Start now");
        waiting.btnStart.gameObject.SetActive(false);
        waiting.btnCancel = Ui.Button(panel, "BtnCancel", "Cancel");
    }
}
