/*
 * Runs the client side of a networked card game on top of UnityEngine.Networking's NetworkManager:
 * it connects to the server, reconnects after drops, and sends lobby and in-game server messages
 * on to the lobby panel, the waiting panel and a ClientTable. The status field is the state shared
 * by the handlers, and it decides what a connect or disconnect means at a given moment. In-game
 * server messages carry sequence numbers; each one is confirmed back, then either applied in order
 * through ApplyServerMessage or buffered until its turn comes. Outgoing turns and leave requests
 * are resent by coroutines until a confirmation clears their pending reference or flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ClientManager : NetworkManager
{
    #region Fields    
    [Header("Properties")]
    public bool isDefault;

    // Singleton instance
    public static ClientManager instance = null;
    /// <summary>
    /// Values the code sets: 0 after a deliberate stop, 1 connecting, 2 in the lobby, 3 create or
    /// join request pending, 4 seated and waiting for players, 5 game started; OnConnectionReady
    /// and OnClientDisconnect branch on them.
    /// </summary>
    int status; // 0: not started; 1: trying to start client; 2: client started
    ClientTable table;
    int playerId;
    int tableId;
    bool isStopClient;
    bool isSentLeave;

    PanelLobby lobby;
    PanelWaiting waitingPanel;

    /// <summary>
    /// Sequence number of the last ChangeState that made a player active; SendTurn puts it on every
    /// outgoing turn.
    /// </summary>
    int playerTurnMessageNo;
    /// <summary>
    /// Turn waiting for confirmation; it is set to null when ReceiveMessageConfirm, Move or
    /// ChangeState arrives, and then CheckMessageDelivery does not resend it.
    /// </summary>
    ClientMessage.Turn lastTurnMsg;

    /// <summary>
    /// Next in-game sequence number that may be applied; 0 means no game has started at the current
    /// table.
    /// </summary>
    int expectedServerMsg;
    /// <summary>
    /// In-game messages that arrived ahead of expectedServerMsg, kept until their number comes up.
    /// </summary>
    List<RegisteredMessage> receiveBuffer = new List<RegisteredMessage>();

    // Local GameManager reference
    GameManager gm;
    #endregion

    #region Awake & Start
    void Awake()
    {
        // Keeps one instance across scene loads; a second copy destroys its own GameObject.
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);

        gm = GameManager.instance;
    }
    private void Start()
    {
        // ConnectToServer and the lobby handlers use these panel references, so they must be set
        // before any connection starts.
        lobby = GameManager.instance.lobbyPanel;       
        waitingPanel = GameManager.instance.waitingPanel;
    }
    #endregion

    #region Client
    #region Connection
    public void ConnectToServer()
    {
        waitingPanel.Show(4, true);

        status = 1;
        
        // A live connection goes straight to OnConnectionReady; otherwise a new client is started,
        // and its Connect event reaches the same method.
        if (client == null || client.isConnected == false)
        {
            InitializeClient();
        }
        else
        {
            OnConnectionReady();
        }
    }
    void InitializeClient()
    {
        // Handlers are registered on the client that StartClient creates, so they must come after
        // it; each server message ID maps to one handler.
        base.StartClient();

        client.RegisterHandler(MsgType.Connect, OnClientConnect);
        client.RegisterHandler(MsgType.Disconnect, OnClientDisconnect);

        client.RegisterHandler(ServerMessage.TableListId, OnTableList);
        client.RegisterHandler(ServerMessage.TableJoinedId, OnTableJoined);
        client.RegisterHandler(ServerMessage.TableStateId, OnChangeTableState);
        client.RegisterHandler(ServerMessage.EnableStartCustomGameId, OnEnableStartCustomGame);

        client.RegisterHandler(ServerMessage.LeaveConfirmId, OnLeaveConfirm);
        client.RegisterHandler(ServerMessage.WrongVersionId, OnWrongVersion);
        client.RegisterHandler(ServerMessage.ReconnectFailedId, OnReconnectFailed);

        client.RegisterHandler(ServerMessage.StartGameId, OnStartGame);
        client.RegisterHandler(ServerMessage.StartRoundId, OnStartRound);
        client.RegisterHandler(ServerMessage.MoveId, OnMove);
        client.RegisterHandler(ServerMessage.ChangeStateId, OnChangeState);
        client.RegisterHandler(ServerMessage.EndRoundId, OnEndRound);
        client.RegisterHandler(ServerMessage.TimeoutCountdownId, OnTimeoutCountdown);

        client.RegisterHandler(ServerMessage.PlayerRemovedByTimeoutId, OnPlayerRemovedByTimeout);

        client.RegisterHandler(ServerMessage.ReceiveMessageConfirmId, OnReceiveMessageConfirm);       
    }
    void OnClientConnect(NetworkMessage netmsg)
    {
        OnConnectionReady();
    }
    /* Both client and server are connected to each other when one them reaches this. Then
     * client is ready to play */
    void OnConnectionReady()
    {
        // Status 1 or 2 opens the lobby and moves to 2; 4 reopens the lobby without changing
        // state; 5 means a game was running, so the client asks the server to restore its seat; 0
        // and 3 do nothing.
        if(status == 1 || status == 2)
        {
            status = 2;

            if (waitingPanel.isActive())
                waitingPanel.Deactivate();

            lobby.LobbyOpened();
        }
        else if(status == 4)
        {
            lobby.LobbyOpened();
        }
        else if(status == 5)
        {
            SendReconnect();

            // Removes the click blocker raised by ShowWaitingPanelWithPause.
            GameManager.instance.gameBoardPanel.antiClickPanel.SetActive(false);
            if (GameManager.instance.waitingPanel.isActive())
                GameManager.instance.waitingPanel.Close();
        }
    }
    void OnClientDisconnect(NetworkMessage netmsg)
    {
        // Status 0 marks a deliberate stop, so only the other states retry the connection to the
        // same address and port.
        if (status != 0)
        {
            if(status == 5)
                StartCoroutine(ShowWaitingPanelWithPause());
            else
                GameManager.instance.waitingPanel.Show(2, true);

            client.Connect(networkAddress, networkPort);
        }
        
        // A drop while a create or join request was pending goes back to 1, so the reconnect opens
        // the lobby instead of being ignored.
        if (status == 3)
            status = 1;
    }
    IEnumerator ShowWaitingPanelWithPause()
    {
        // Board clicks are blocked at once, but the waiting panel appears only if the link is
        // still down 2 seconds later, so short drops pass without it.
        GameManager.instance.gameBoardPanel.antiClickPanel.SetActive(true);
        yield return new WaitForSeconds(2);
        if (!client.isConnected)
            GameManager.instance.waitingPanel.Show(2, true);
    }
    public override void OnClientError(NetworkConnection conn, int errorCode)
    {
        // Only a DNS failure triggers a retry, 3 seconds later; other error codes are not handled
        // here.
        if (errorCode == (int)UnityEngine.Networking.NetworkError.DNSFailure)
            StartCoroutine(WaitAndTryConnectAgain());
    }
    IEnumerator WaitAndTryConnectAgain()
    {
        yield return new WaitForSeconds(3);
        client.Connect(networkAddress, networkPort);
    }
    #endregion

    #region Reconnection
    /// <summary>
    /// Identifies the seat by the tableId from the join and the playerId from StartGame; it goes
    /// through Send, so a delivery check coroutine starts as well.
    /// </summary>
    public void SendReconnect()
    {
        ClientMessage.Reconnected msg = new ClientMessage.Reconnected();
        msg.tableId = tableId;
        msg.playerId = playerId;
        Send(ClientMessage.ReconnectedID, msg);
    }
    void OnReconnectFailed(NetworkMessage netmsg)
    {
        // The connection is stopped with status 0, so OnClientDisconnect does not try again after
        // the refusal.
        StopNetworkConnection();

        GameManager.instance.waitingPanel.Show(5, false);
    }
    #endregion

    
    #region Disconnection
    void OnLeaveConfirm(NetworkMessage netmsg)
    {
        // Clearing the flag ends the resend loop in CheckLeaveConfirm.
        isSentLeave = false;
        var msg = netmsg.ReadMessage<ServerMessage.LeaveConfirm>();

        // The connection is dropped only if SendLeaveTable asked for it; StopNetworkConnection
        // then resets the flag.
        if (isStopClient)
        {
            StopNetworkConnection();
        }

        if (msg.isDisconnectByTimeout)
            table.msgEndGame.ShowDisconnectByTimeout();
    }
    public void StopNetworkConnection()
    {
        // Status is set to 0 before StopClient so that a disconnect handled afterwards does not
        // start a reconnect.
        status = 0;

        StopClient();

        isStopClient = false;
    }
    void OnWrongVersion(NetworkMessage netmsg)
    {
        StopNetworkConnection();

        GameManager.instance.waitingPanel.Show(3, false);
       
    }
    #endregion

    public void SendLeaveTable(bool _isStopClient)
    {
        // The message is sent at once, and CheckLeaveConfirm then repeats the same instance every
        // second until OnLeaveConfirm arrives.
        isStopClient = _isStopClient;
        isSentLeave = true;
        var msg = new ClientMessage.LeaveTable();
        msg.tableId = tableId;
        msg.playerId = playerId;

        client.Send(ClientMessage.LeaveTableId, msg);
        StartCoroutine(CheckLeaveConfirm(msg));
    }
    IEnumerator CheckLeaveConfirm(ClientMessage.LeaveTable msg)
    {
        yield return new WaitForSeconds(1);

        while (isSentLeave)
        {
            client.Send(ClientMessage.LeaveTableId, msg);
            yield return new WaitForSeconds(1);
        }
    }
    public void CancelWaiting()
    {
        
        // Connected and seated (4): cancel the join at the server and return to the lobby in
        // status 2. Otherwise the connection is stopped and the main menu opens, unless a request
        // is pending (3) on a live connection, in which case nothing happens.
        if (client != null && client.isConnected && status == 4)
        {
            lobby.isAutoJoinDefault = false;
            status = 2;

            ClientMessage.CancelTableJoining msg = new ClientMessage.CancelTableJoining();
            msg.tableId = tableId;
            client.Send(ClientMessage.CancelTableJoiningId, msg);

            lobby.LobbyOpened();
        }
        else if(status != 3 || (client != null && !client.isConnected))
        {
            StopNetworkConnection();

            GameManager.instance.OpenMainMenu();
        }
    }
    #region Lobby
    void OnTableList(NetworkMessage netmsg)
    {
        lobby.AddListedTable(netmsg.ReadMessage<ServerMessage.TableList>());
    }
    public void SendCreateTable(string tableName, string password)
    {
        // Status 3 marks the request as pending for OnClientDisconnect and CancelWaiting.
        status = 3;

        ClientMessage.CreateTableRequest request = new ClientMessage.CreateTableRequest();
        request.tableName = tableName;
        request.password = password;
        // The rule set travels as JSON text; ClientTable.StartGame reads the game's rule set back
        // with JsonUtility.
        request.ruleSet = JsonUtility.ToJson(GameManager.instance.ruleControl.GetRuleSet());
        request.nickname = gm.badWordFilter.Filter(Settings.PlayerName());
        client.Send(ClientMessage.CreateTableRequestId, request);
    }
    public void SendJoinTable(int id, bool _isDefault, string password)
    {
        isDefault = _isDefault;
        status = 3; 

        ClientMessage.JoinTableRequest request = new ClientMessage.JoinTableRequest();
        request.tableId = id;
        request.password = password;
        request.nickname = gm.badWordFilter.Filter(Settings.PlayerName());
        client.Send(ClientMessage.JoinTableRequestId, request);
    }
    void OnTableJoined(NetworkMessage netmsg)
    {
        var msg = netmsg.ReadMessage<ServerMessage.TableJoined>();

        // A successful join resets sequencing so that the next StartGame is accepted; a refused
        // join with a non-zero tableId shows the password error, and a zero tableId shows a
        // waiting panel message instead.
        if (msg.isJoined)
        {
            receiveBuffer.Clear();
            expectedServerMsg = 0;

            status = 4;

            tableId = msg.tableId;
        }
        else if (msg.tableId != 0)
        {
            GameManager.instance.joinTablePanel.ShowWrongPassword();
        }
        else
        {
            GameManager.instance.waitingPanel.Show(6, false);
        }
    }
    void OnChangeTableState(NetworkMessage netmsg)
    {
        ServerMessage.TableState msg = netmsg.ReadMessage<ServerMessage.TableState>();

        GameManager.instance.lobbyPanel.ChangeTable(msg);

        // Every table update refreshes the lobby list, but the player counts go to the waiting
        // panel only for this client's own table while it waits.
        if (status == 4 && msg.tableId == tableId)
        {
            GameManager.instance.waitingPanel.SetWaitingOpponents(msg.nActivePlayers, msg.nPlayers);
        }
    }
    void OnEnableStartCustomGame(NetworkMessage netmsg)
    {
        var msg = netmsg.ReadMessage<ServerMessage.EnableStartCustomGame>();
        waitingPanel.ShowStartButton(msg.isEnable);
    }
    public void SendStartCustomGame()
    {
        ClientMessage.StartCustomGame msg = new ClientMessage.StartCustomGame();
        msg.tableId = tableId;
        client.Send(ClientMessage.StartCustomGameId, msg);
    }
    #endregion
    #region Game
    /// <summary>
    /// Every numbered message is confirmed, late duplicates included. Example: expected is 3,
    /// message 5 arrives and is buffered, then 4 is applied and expected becomes 5, so the buffered
    /// 5 is applied and expected becomes 6. A number below expected is dropped.
    /// </summary>
    void RegisterRecievedMessage(int msgNo, short msgID, MessageBase baseMessage)
    {
        SendReceiveConfirm(msgNo);

        // exact message received
        if (msgNo == expectedServerMsg)
        {
            ApplyServerMessage(msgID, baseMessage);
        }
        // message in future received
        else if(msgNo > expectedServerMsg)
        {
            RegisteredMessage newMessage = new RegisteredMessage(msgNo, msgID, baseMessage);
            receiveBuffer.Add(newMessage);
        }
        // messageNo is smaller than excepted - message arrived late -> ignore
    }
    void ApplyServerMessage(short msgID, MessageBase baseMessage)
    {
        if (msgID == ServerMessage.StartRoundId)
        {
            var msg = (ServerMessage.StartRound)baseMessage;
            table.StartRound(msg);
        }
        else if (msgID == ServerMessage.MoveId)
        {
            var msg = (ServerMessage.Move)baseMessage;
            // A Move or ChangeState from the server counts as the answer to a pending turn, so
            // that turn is no longer resent.
            lastTurnMsg = null;
            table.Move(msg);
        }
        else if (msgID == ServerMessage.ChangeStateId)
        {
            var msg = (ServerMessage.ChangeState)baseMessage;
            
            // Only states that make a player active change the number that SendTurn attaches.
            if(msg.isPlayerActive)
            {
                playerTurnMessageNo = msg.msgNo;                
            }
            lastTurnMsg = null;
            table.ChangeState(msg);
        }
        else if (msgID == ServerMessage.EndRoundId)
        {
            var msg = (ServerMessage.EndRound)baseMessage;
            table.EndRound(msg);
        }
        else if(msgID == ServerMessage.TimeoutCountdownId)
        {
            var msg = (ServerMessage.TimeoutCountdown)baseMessage;
            table.StartCountdown(msg);
        }
        else if(msgID == ServerMessage.PlayerRemovedByTimeoutId)
        {
            var msg = (ServerMessage.PlayerRemovedByTimeout)baseMessage;
            table.RemovePlayerByTimeout(msg);
        }

        //increase expected message number
        expectedServerMsg++;

        // if buffered message is expected - call this method recursively
        if(receiveBuffer.Count > 0)
        {
            // Only the first entry with the new number is applied; that call then looks for the
            // number after it, so a run of consecutive buffered messages is applied in order.
            foreach(RegisteredMessage message in receiveBuffer)
            {
                if(message.msgNo == expectedServerMsg)
                {
                    ApplyServerMessage(message.id, message.message);
                    break;
                }
            }
        }
    }
    void SendReceiveConfirm(int msgNo)
    {
        var msg = new ClientMessage.RecieveConfirm();
        msg.msgNo = msgNo;
        msg.tableId = tableId;
        msg.playerId = playerId;

        client.Send(ClientMessage.RecieveConfirmId, msg);
    }
    void OnStartGame(NetworkMessage netmsg)
    {
        ServerMessage.StartGame msg = netmsg.ReadMessage<ServerMessage.StartGame>();

        // Every copy is confirmed, but only the first StartGame at a table (expected 0) builds the
        // game; later copies are ignored. Expected becomes 1, so numbered game messages are
        // applied from 1.
        SendReceiveConfirm(msg.msgNo);

        if(expectedServerMsg == 0)
        {
            expectedServerMsg = 1;
            playerTurnMessageNo = 0;
            lastTurnMsg = null;

            status = 5;

            waitingPanel.Deactivate();

            // Each started game adds a new ClientTable component to the GameManager object.
            table = GameManager.instance.gameObject.AddComponent<ClientTable>();
            playerId = msg.playerId;
            table.StartGame(msg);
        }
    }
    void OnStartRound(NetworkMessage netmsg)
    {
        ServerMessage.StartRound msg = netmsg.ReadMessage<ServerMessage.StartRound>();
        RegisterRecievedMessage(msg.msgNo, ServerMessage.StartRoundId, msg);
    }
    void OnMove(NetworkMessage netmsg)
    {
        ServerMessage.Move msg= netmsg.ReadMessage<ServerMessage.Move>();
        RegisterRecievedMessage(msg.msgNo, ServerMessage.MoveId, msg);
    }
    void OnChangeState(NetworkMessage netmsg)
    {
        ServerMessage.ChangeState msg = netmsg.ReadMessage<ServerMessage.ChangeState>();
        RegisterRecievedMessage(msg.msgNo, ServerMessage.ChangeStateId, msg);
    }
    void OnEndRound(NetworkMessage netmsg)
    {
        ServerMessage.EndRound msg = netmsg.ReadMessage<ServerMessage.EndRound>();
        RegisterRecievedMessage(msg.msgNo, ServerMessage.EndRoundId, msg);
    }
    void OnTimeoutCountdown(NetworkMessage netmsg)
    {
        ServerMessage.TimeoutCountdown msg = netmsg.ReadMessage<ServerMessage.TimeoutCountdown>();
        RegisterRecievedMessage(msg.msgNo, ServerMessage.TimeoutCountdownId, msg);
    }

    void OnPlayerRemovedByTimeout(NetworkMessage netmsg)
    {
        ServerMessage.PlayerRemovedByTimeout msg = netmsg.ReadMessage<ServerMessage.PlayerRemovedByTimeout>();
        RegisterRecievedMessage(msg.msgNo, ServerMessage.PlayerRemovedByTimeoutId, msg);
    }

    public void SendTurn(int type, Card card, string suit)
    {
        ClientMessage.Turn turn = new ClientMessage.Turn();
        turn.tableId = tableId;
        turn.playerId = playerId;
        turn.type = type;
        if (card != null)
            turn.cardID = card.id;

        turn.suit = suit;
        // The turn carries the number of the ChangeState that gave this player the move.
        turn.msgNo = playerTurnMessageNo;
        lastTurnMsg = turn;

        Send(ClientMessage.TurnID, turn);
    }
    IEnumerator CheckMessageDelivery()
    {
        // Sends one more copy after a second if the turn is still unconfirmed; each Send call
        // starts one such check.
        yield return new WaitForSeconds(1);

        // message is not confirmed
        if (lastTurnMsg != null)
        {
            client.Send(ClientMessage.TurnID, lastTurnMsg);
        }
    }
    void OnReceiveMessageConfirm(NetworkMessage netmsg)
    {
        // message is confirmed
        lastTurnMsg = null;
    }
    public void Send(short msgID, MessageBase msg)
    {
        // While disconnected nothing is sent now, but the delivery check still starts.
        if (client.isConnected)
            client.Send(msgID, msg);

        StartCoroutine(CheckMessageDelivery());
    }
    #endregion  
    #endregion  
}
