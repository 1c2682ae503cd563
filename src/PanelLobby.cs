/*
 * Runs the network lobby panel: when opened it asks the server for the table list, turns each
 * listed table message into a ListedTableControl row, and keeps the list panel's height at 70
 * units per visible row. Later table-state messages update or remove rows, the show-private toggle
 * hides or shows password tables, and OpenAndJoinDefault sets flags that make the matching default
 * table join as it arrives. A rules change closed from settings reloads the list.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PanelLobby : PanelControl
{
    public Button btnCreate;
    public Button btnClose;
    public Button btnSettings;

    public GameObject listedTablePrefab;
    public Transform tablesPanel;
    private RectTransform rtTablesPanel;
    public List<ListedTableControl> tables;

    public PanelControl startNetworkGamePanel;
    public Button btnChangeRules;
    public Button btnStartGame;
    public Button btnCancelStartGame;
    public InputField tableName;
    public InputField password;
    public Toggle toggleShowPrivate;
    public GameObject lobbyFirstRun;

    /// <summary>
    /// Set by OpenAndJoinDefault and cleared by Deactivate; while set, AddListedTable joins the
    /// default table whose coverReturningTurn equals defaultIsCoverReturningTurn.
    /// </summary>
    public bool isAutoJoinDefault;
    public bool defaultIsCoverReturningTurn;
    private bool showPrivate;
    public override void Initialize()
    {
        base.Initialize();
        btnCreate.onClick.AddListener(OnCreateClick);
        btnClose.onClick.AddListener(OnCloseClick);
        btnSettings.onClick.AddListener(OnSettingsClick);
        rtTablesPanel = tablesPanel.GetComponent<RectTransform>();
        btnStartGame.onClick.AddListener(OnStartNetworkGameClick);
        btnCancelStartGame.onClick.AddListener(OnCancelStartNetworkGameClick);
        btnChangeRules.onClick.AddListener(OnSettingsClick);
        // Reloads the table list whenever the rules are closed after a change, since each row's
        // difference count depends on the local rules.
        gm.eventManager.rulesClosedAndChanged.AddListener(LobbyOpened);
        // First run stores false, so private tables start hidden.
        if (PlayerPrefs.HasKey("showPrivate"))
            showPrivate = Tools.GetBoolPlayerPref("showPrivate");
        else
        {
            Tools.SetBoolPlayerPref("showPrivate", false);
            showPrivate = false;
        }
        toggleShowPrivate.isOn = showPrivate;
        toggleShowPrivate.onValueChanged.AddListener(ShowPrivateToggleChanged);
    }
    public override void Deactivate()
    {
        if (!isInitialized)
            Initialize();
        isAutoJoinDefault = false;
        base.Deactivate();
    }
    public void LobbyOpened()
    {
        // Only an open lobby clears and requests the list.
        if (panel.activeSelf)
        {
            ClearList();
            tables = new List<ListedTableControl>();
            ClientMessage.OpenLobby request = new ClientMessage.OpenLobby();
            // Letters b are removed so float.Parse can read the version; invariant culture keeps
            // the decimal point independent of the device locale, and any other non-numeric text
            // makes Parse throw.
            string s = Application.version.Replace("b", string.Empty);
            request.clientVersion = float.Parse(s, CultureInfo.InvariantCulture);
            request.gameType = PlayerPrefs.GetInt(Key.gameType);
            ClientManager.instance.client.Send(ClientMessage.OpenLobbyId, request);
            if (!PlayerPrefs.HasKey("lobbyFirstRun"))
            {
                lobbyFirstRun.SetActive(true);
                PlayerPrefs.SetInt("lobbyFirstRun", 0);
            }
        }
    }
    public void AddListedTable(ServerMessage.TableList msg)
    {
        ListedTableControl table4Add = Instantiate(listedTablePrefab, tablesPanel).GetComponent<ListedTableControl>();
        table4Add.Set(msg, this);
        tables.Add(table4Add);
        // Hidden private rows add no height; every other row grows the list by 70, matching
        // ShowTable.
        if (table4Add.password != string.Empty && !showPrivate)
        { 
            table4Add.gameObject.SetActive(false);
        }else
        rtTablesPanel.sizeDelta = new Vector2(rtTablesPanel.sizeDelta.x, rtTablesPanel.sizeDelta.y + 70);
        // Default tables go first in the list, and auto-join fires only for the default with the
        // requested coverReturningTurn.
        if (table4Add.isDefault)
        {
            table4Add.transform.SetAsFirstSibling();
            if (isAutoJoinDefault && table4Add.ruleSet.coverReturningTurn == defaultIsCoverReturningTurn)
                table4Add.Join(string.Empty);
        }
    }
    public void ChangeTable(ServerMessage.TableState msg)
    {
        foreach (ListedTableControl table in tables)
        {
            if (table.tableId == msg.tableId)
            {
                if (msg.isClosed)
                {
                    // Hiding first subtracts the row's 70 units while it is still active.
                    ShowTable(table, false);
                    // The break right after Remove ends the foreach before its enumerator
                    // advances; advancing after a removal would throw.
                    tables.Remove(table);
                    Destroy(table.gameObject);
                }
                else
                {
                    table.Change(msg.nActivePlayers);
                }
                break;
            }
        }
    }
    public void ClearList()
    {
        foreach (ListedTableControl element in tables)
            Destroy(element.gameObject);

        tables.Clear();
        // With no rows left, the list height returns to zero.
        rtTablesPanel.sizeDelta = new Vector2(rtTablesPanel.sizeDelta.x, 0);
    }
    void OnSettingsClick()
    {
        GameManager.instance.settingsPanel.Open();
        GameManager.instance.settingsPanel.OnButtonMainRulesClick();
    }

    void OnCreateClick()
    {
        startNetworkGamePanel.Open();
    }

    void OnCloseClick()
    {
        ClientManager.instance.StopNetworkConnection();
        Close();
    }
    public override void EscapePressed()
    {
        OnCloseClick();
    }

    void OnStartNetworkGameClick()
    {
        // The table name goes through the bad-word filter before it is sent with the password.
        Debug.Log("Filtered: " + gm.badWordFilter.Filter(tableName.text));
        ClientManager.instance.SendCreateTable(gm.badWordFilter.Filter(tableName.text), password.text);
        startNetworkGamePanel.Close();
        GameManager.instance.waitingPanel.Show(0, true);
    }

    void OnCancelStartNetworkGameClick()
    {
        startNetworkGamePanel.Close();
    }

    public void OpenAndJoinDefault(bool isCoverReturningTurn)
    {
        // Flags are set before the lobby opens and requests tables, so the matching default row
        // can join as soon as it is added.
        defaultIsCoverReturningTurn = isCoverReturningTurn;
        isAutoJoinDefault = true;
        Open();
        LobbyOpened();
    }
    void ShowPrivateToggleChanged(bool _showPrivate)
    {
        showPrivate = _showPrivate;
        Tools.SetBoolPlayerPref("showPrivate", showPrivate);
        // Only password tables change visibility; ShowTable keeps the height in step.
        foreach (ListedTableControl table in tables)
        {
            if (table.password != string.Empty)
                ShowTable(table, showPrivate);
        }
    }
    public void ShowTable(ListedTableControl table, bool isShow)
    {
        // Height changes only when the active state actually flips, so repeated calls for one row
        // never count it twice.
        if (isShow && !table.gameObject.activeSelf)
            rtTablesPanel.sizeDelta = new Vector2(0, rtTablesPanel.sizeDelta.y + 70);
        else if (!isShow && table.gameObject.activeSelf)
            rtTablesPanel.sizeDelta = new Vector2(0, rtTablesPanel.sizeDelta.y - 70);
        table.gameObject.SetActive(isShow);
    }
}
