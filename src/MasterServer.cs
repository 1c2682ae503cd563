/*
 * Runs the game's master server on top of NetworkManager. It starts listening, registers one
 * handler per client message, and keeps three sets of state: waiting open tables, running server
 * tables, and lobby connections grouped by game type. Lobby and table-setup messages are handled
 * here, while turn, leave, reconnect and receipt messages are routed by table id to the matching
 * ServerTable. A table starts as an OpenTable, and CreateActiveTable turns it into a ServerTable;
 * for default tables it also opens a fresh waiting table of the same type. Restart and stop are
 * driven by two UI buttons and the port field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

// мастер-сервер
// принимает игроков в лобби, создает столы по запросам игроков и передает сообщения активным играм
// в данный момент не используется load balancing, игры обрабатываются на одном мастер-сервере

public class MasterServer : NetworkManager {

    /// <summary>
    /// Singleton assigned in Awake; a second MasterServer destroys its own GameObject.
    /// </summary>
    public static MasterServer instance = null;

    [Header("Variables")]
    public float minimumClientVersion;
    public GameObject remotePlayerPrefab;

    [Header("Links")]
    public GameObject tablePrefab;
    public GameObject openTablePrefab;
    public Text info;
    public Text info2;
    public Button btnRestart;
    public Button btnStop;
    public InputField inputPort;

    [Header("Properties")]
    int tableIdCounter;
    /// <summary>
    /// Set by OnStop and cleared by Restart; while it is set, isClientVersionRight disconnects
    /// anyone who opens the lobby.
    /// </summary>
    bool isStop; // если сервер перезапускается, то не принимаем новых игроков

    public List<OpenTable> openTables = new List<OpenTable>(); // столы, ожидающие игроков
    /// <summary>
    /// Tables with a game in progress, looked up by id for turns, leaves, reconnects and receipts.
    /// </summary>
    List<ServerTable> activeTables = new List<ServerTable>();
    /// <summary>
    /// Holds one list of lobby connections per game type, indexed by the gameType the client sends.
    /// Only four lists exist, so gameType must be 0 to 3.
    /// </summary>
    public List<NetworkConnection>[] lobbyPlayers = new List<NetworkConnection>[4];

    void Awake () {
        // только один экземпляр мастер-сервера, остальные удаляем
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }

        // The array starts with null slots; every later Add or search assumes all four lists were
        // created here.
        for (int i = 0; i < lobbyPlayers.Length; i++) {
            lobbyPlayers[i] = new List<NetworkConnection>();
        }
    }

    void Start () {
        btnRestart.onClick.AddListener(OnRestart);
        btnStop.onClick.AddListener(OnStop);

        StartMaster();
        // A vSyncCount of 2 waits for every second vertical blank, which caps the frame rate at
        // half the display refresh rate.
        QualitySettings.vSyncCount = 2;
        // Runs RefreshInfo at once and then every second. The method is looked up by name, so
        // renaming RefreshInfo stops the updates.
        InvokeRepeating("RefreshInfo", 0, 1);
    }

    void RefreshInfo() {
        if (NetworkServer.active) {
            info.text = "Server started: port " + networkPort + "\nOpen Tables = " + openTables.Count + "\nActive Tables = " + activeTables.Count + "\nconnections.Count = " + NetworkServer.connections.Count;
        } else {
            info.text = "Server not started";
        }
    }

    void StartMaster () {
        StartServer();

        // Each handler replaces the NetworkManager default for that message id. This whole
        // sequence also runs on every Restart, so the default tables are created again there.
        NetworkServer.RegisterHandler(MsgType.Connect, OnServerConnect);
        NetworkServer.RegisterHandler(MsgType.Disconnect, OnServerDisconnect);
        NetworkServer.RegisterHandler(MsgType.Error, OnServerError);
        NetworkServer.RegisterHandler(ClientMessage.OpenLobbyId, OnOpenLobbyMessage);
        NetworkServer.RegisterHandler(ClientMessage.CreateTableRequestId, OnCreateTableRequest);
        NetworkServer.RegisterHandler(ClientMessage.JoinTableRequestId, OnJoinTableRequest);
        NetworkServer.RegisterHandler(ClientMessage.CancelTableJoiningId, OnCancelTableJoining);
        NetworkServer.RegisterHandler(ClientMessage.StartCustomGameId, OnStartCustomGameRequest);
        NetworkServer.RegisterHandler(ClientMessage.LeaveTableId, OnLeaveTable);
        NetworkServer.RegisterHandler(ClientMessage.TurnID, OnTurn);
        NetworkServer.RegisterHandler(ClientMessage.RecieveConfirmId, OnReceiveConfirm);
        NetworkServer.RegisterHandler(ClientMessage.ReconnectedID, OnClientReconnected);

        // Creates one waiting table for each built-in rule type; CreateActiveTable reopens a table
        // of the same type whenever one of these starts.
        StartDefaultGame(DefaultRules.DEFAULT_TABLE);
        StartDefaultGame(DefaultRules.DEFAULT_TABLE_OLD);
    }

    public void StartDefaultGame(int type) { // стандартная игра, которая присутствует всегда
        GameObject go = Instantiate(openTablePrefab);
        OpenTable table = go.GetComponent<OpenTable>();

        string tableName;
        if (type == DefaultRules.DEFAULT_TABLE) {
            tableName = "По умолчанию";
        } else {
            tableName = "Стандартные";
        }

        // Default tables have no password, no creator connection and no creator nickname. They
        // keep their type in defaultType so that CreateActiveTable can recreate them; custom
        // tables pass -1 instead.
        table.Set(GetNextTableId(), tableName, string.Empty, DefaultRules.Get(type), null, string.Empty, type);
        openTables.Add(table);
    }

    void OnRestart () {
        StartCoroutine(Restart());
    }

    IEnumerator Restart () { 
        StopServer();          
        // Polls once per frame until NetworkServer reports that it is inactive, and only then
        // resets state and starts again.
        while (NetworkServer.active) {
            yield return null;
        }
        // New lobby entries are accepted again after a restart, even if Stop was pressed before
        // it.
        isStop = false;
        // the connections are closed: the old tables go, and StartMaster opens the default ones anew
        foreach (OpenTable openTable in new List<OpenTable>(openTables)) {
            CloseTable(openTable);
        }
        // The port is read from the input field on each restart; for example, the text 7777 makes
        // the server listen on 7777.
        networkPort = int.Parse(inputPort.text);
        StartMaster();
    }

    void OnStop () {
        // New lobby entries are blocked first, then every player waiting at an open table is
        // disconnected. Running games in activeTables are not touched.
        isStop = true;
        // Walks a copy of openTables, so the loop does not depend on the list staying unchanged.
        List<OpenTable> tables = new List<OpenTable>(openTables);
        foreach (OpenTable openTable in tables) {
            foreach (JoinedPlayer joinedPlayer in openTable.joinedPlayers) {
                joinedPlayer.conn.Disconnect();
            }
        }       
    }

    // клиент зашел на сервер
    void OnServerConnect (NetworkMessage netmsg) {
    }

    // клиент вышел с сервера
    void OnServerDisconnect (NetworkMessage netmsg) {
        // A dropped client is removed from every lobby list and from the waiting list of every
        // open table; running games are not handled here.
        RemoveLobbyPlayerIfExist(netmsg.conn);
        List<OpenTable> tables = new List<OpenTable>(openTables);
        foreach (OpenTable openTable in tables) {
            openTable.TryRemoveJoinedPlayer(netmsg.conn);
        }
    }

    void OnServerError(NetworkMessage netmsg) {

    } 

    void OnClientReconnected (NetworkMessage netmsg) {
        ClientMessage.Reconnected msg = netmsg.ReadMessage<ClientMessage.Reconnected>();                                   
        // Routes a reconnect to the running table named in the message and hands it the new
        // connection together with the playerId.
        ServerTable serverTable = GetServerTable(msg.tableId);
        if (serverTable != null) {
            serverTable.ClientReconnect(netmsg.conn, msg.playerId);                
        } else {
            netmsg.conn.Send(ServerMessage.ReconnectFailedId, new ServerMessage.Empty()); // стол был закрыт во время разрыва соединения, отправляем на выход            
        }            
    }

    // "получатель" - клиент получил сообщение
    void OnReceiveConfirm (NetworkMessage netmsg) {
        // Acknowledges message number msgNo for one remote player. If the table or the player no
        // longer exists, the receipt is dropped without a reply.
        ClientMessage.RecieveConfirm msg = netmsg.ReadMessage<ClientMessage.RecieveConfirm>();                                   
        ServerTable serverTable = GetServerTable(msg.tableId);
        if (serverTable != null) {
            RemotePlayer remotePlayer = serverTable.GetRemotePlayer(msg.playerId);
            if (remotePlayer != null) {
                remotePlayer.RecieveConfirm(msg.msgNo);
            }
        }
    }

    void OnOpenLobbyMessage (NetworkMessage netmsg) {
        ClientMessage.OpenLobby msg = netmsg.ReadMessage<ClientMessage.OpenLobby>();
        if (isClientVersionRight(msg.clientVersion, netmsg.conn)) {
            // Removing the connection first keeps it in only one lobby list. For example, a client
            // that switches from game type 0 to 1 is moved, not duplicated.
            RemoveLobbyPlayerIfExist(netmsg.conn);
            int gameType = msg.gameType;
            lobbyPlayers[gameType].Add(netmsg.conn);
            foreach (OpenTable openTable in openTables) {
                if (openTable.ruleSet.gameType == gameType) {
                    // A new lobby client is sent the properties of open tables whose game type
                    // matches its own, and of no others.
                    openTable.SendTableProperties(netmsg.conn);
                }
            }
        } else {
            // This is also reached while isStop is set, after the connection has already been
            // disconnected.
            netmsg.conn.Send(ServerMessage.WrongVersionId, new ServerMessage.Empty());
        }
    }

    bool isClientVersionRight(float clientVersion, NetworkConnection conn) {
        // While the server is stopped, the connection is dropped and the check fails whatever the
        // version.
        if (isStop) {
        conn.Disconnect(); // чтобы не подключались новые клиенты
        return false;
        }
        
        // For example, with a minimum of 1.2 a client sending 1.15 fails and one sending 1.2
        // passes.
        if (clientVersion >= minimumClientVersion) { 
            return true;
        }
        
        return false;
    }

    void OnCreateTableRequest (NetworkMessage netmsg) {
        ClientMessage.CreateTableRequest msg = netmsg.ReadMessage<ClientMessage.CreateTableRequest>();
        string tableName;
        int tableId = GetNextTableId();
        // An empty name becomes "Table " plus the new id; for example, id 7 gives "Table 7".
        if (msg.tableName == string.Empty) {
            tableName = "Table " + tableId;
        } else {
            tableName = msg.tableName;
        }

        GameObject go = Instantiate(openTablePrefab);       
        OpenTable openTable = go.GetComponent<OpenTable>();
        // The rule set arrives as JSON text and is parsed with JsonUtility. The creator's
        // connection and nickname are passed along, and -1 marks the table as not a default one.
        openTable.Set(tableId, tableName, msg.password, JsonUtility.FromJson<RuleSet>(msg.ruleSet), netmsg.conn, msg.nickname, -1);
        openTables.Add(openTable);
    }

    void OnJoinTableRequest (NetworkMessage netmsg) {
        ClientMessage.JoinTableRequest msg = netmsg.ReadMessage<ClientMessage.JoinTableRequest>();

        OpenTable openTable = GetOpenTable(msg.tableId);
        // An empty table password lets anyone in; otherwise the password sent must match exactly.
        if (openTable != null && (openTable.password == string.Empty || openTable.password == msg.password)) {
            openTable.Join(netmsg.conn, msg.nickname);
        } else if (openTable != null) {
            SendJoinResult(false, netmsg.conn, openTable.id); // wrong password
        } else {
            // Id 0 signals a missing table, since GetNextTableId never returns 0.
            SendJoinResult(false, netmsg.conn, 0);
        }
    }

    public void SendJoinResult (bool success, NetworkConnection conn, int tableId) {
        ServerMessage.TableJoined msg = new ServerMessage.TableJoined();
        msg.isJoined = success;
        msg.tableId = tableId;
        conn.Send(ServerMessage.TableJoinedId, msg);
    }

    // если игрок передумал и отменил присоединение к столу
    void OnCancelTableJoining (NetworkMessage netmsg) {
        ClientMessage.CancelTableJoining msg = netmsg.ReadMessage<ClientMessage.CancelTableJoining>();
        OpenTable openTable = GetOpenTable(msg.tableId);
        if (openTable != null) {
            openTable.Leave(netmsg.conn);
        }
    }

    int GetNextTableId () {
        // Ids run from 1 to int.MaxValue and then start again at 1, so the counter never overflows
        // and 0 is never issued.
        if (tableIdCounter == int.MaxValue) { tableIdCounter = 0; }
        tableIdCounter ++;
        return tableIdCounter;
    }

    public void RemoveLobbyPlayerIfExist (NetworkConnection conn) {
        // Searches all four game-type lists, because the caller does not say which list holds the
        // connection.
        for (int i = 0; i < lobbyPlayers.Length; i++) {
            for (int j = 0; j < lobbyPlayers[i].Count; j++) {
                if (lobbyPlayers[i][j] == conn) {
                    lobbyPlayers[i].Remove(conn);
                }
            }
        }
    }

    public void OnStartCustomGameRequest (NetworkMessage netmsg) {
        ClientMessage.StartCustomGame msg = netmsg.ReadMessage<ClientMessage.StartCustomGame>();
        OpenTable openTable = GetOpenTable(msg.tableId);
        if (openTable != null) {
            // A start request is ignored without a reply if the id is unknown or the table has
            // fewer than two joined players.
            if (openTable.joinedPlayers.Count >= 2) {
                openTable.StartGame();
            }
        }
    }

    public void CreateActiveTable (OpenTable openTable) {
        // Players of the starting table are taken out of the lobby lists first.
        foreach (JoinedPlayer joinedPlayer in openTable.joinedPlayers) {
            RemoveLobbyPlayerIfExist(joinedPlayer.conn);
        }

        GameObject go = Instantiate(tablePrefab);
        ServerTable serverTable = go.GetComponent<ServerTable>();
        // The table is registered before StartTable runs, so GetServerTable can already find it by
        // id.
        activeTables.Add(serverTable);
        serverTable.StartTable(openTable);

        // Only default tables, whose defaultType is not -1, get a replacement waiting table of the
        // same type.
        if (openTable.defaultType != -1) {
            StartDefaultGame(openTable.defaultType);
        }

        // The open table leaves the list only after the active table is set up; its GameObject is
        // not destroyed here.
        openTables.Remove(openTable);
    }

    /// <summary>
    /// Linear search by id that returns null when nothing matches; every caller checks for null.
    /// </summary>
    OpenTable GetOpenTable (int id) {
        foreach (OpenTable openTable in openTables) {
            if (openTable.id == id) { return openTable; }
        }
        return null;
    }

    void OnLeaveTable (NetworkMessage netmsg) {                
        ClientMessage.LeaveTable msg = netmsg.ReadMessage<ClientMessage.LeaveTable>();                                
        ServerTable serverTable = GetServerTable(msg.tableId);
        if (serverTable != null) {
            serverTable.PlayerLeaveTable(msg.playerId);
        } else {
            // When no such running table exists, the leave is still confirmed to the sender and
            // flagged as not caused by a timeout.
            ServerMessage.LeaveConfirm ms = new ServerMessage.LeaveConfirm();
            ms.isDisconnectByTimeout = false;
            netmsg.conn.Send(ServerMessage.LeaveConfirmId, ms);    // стол, вероятно, был закрыт по какой-то причине                    
        }
    }

    void OnTurn (NetworkMessage netmsg) {
        ClientMessage.Turn msg = netmsg.ReadMessage<ClientMessage.Turn>();                                
        ServerTable serverTable = GetServerTable(msg.tableId);
        // Turns for unknown table ids are dropped without a reply.
        if (serverTable != null) {
            serverTable.PlayerTurn(msg);                
        }            
    }

    ServerTable GetServerTable (int id) {
        foreach (ServerTable serverTable in activeTables) {
            if (serverTable.id == id) { 
                return serverTable; 
            }
        }
        return null;
    }

    public void CloseTable (OpenTable table) {
        // Removes the table from openTables before Destroy, which Unity defers to the end of the
        // frame.
        openTables.Remove(table);
        Destroy(table.gameObject);
    }

    public void DestroyTable (ServerTable table) {
        GameObject go = table.gameObject;
        // Uses the same order for running tables: the table is unlisted first, so no lookup by id
        // finds it while its object is being destroyed.
        activeTables.Remove(table);
        Destroy(go);
    }
}
