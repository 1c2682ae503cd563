/*
 * Runs a master server on a free loopback port and drives it with raw network clients that record
 * every message they receive. The tests check the lobby, open tables, game start, turn numbering,
 * idle timeouts and leaving. Each test calls Server first, which resets the engine loop and seeds
 * Random, then creates Peers; Peer.Send runs simulated time so replies arrive before the asserts.
 * A Peer learns its table id from a successful TableJoined and its player id from StartGame, and
 * acknowledges numbered messages with those ids.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static ClientMessage;
using static ServerMessage;

/// <summary>MasterServer, OpenTable and ServerTable with raw clients on loopback.</summary>
public class ServerTableTests
{
    /// <summary>A raw client that keeps every server message it reads and confirms numbered ones.</summary>
    class Peer
    {
        public NetworkClient client = new NetworkClient();
        /// <summary>
        /// Every received message in arrival order, paired with the id it came under, so one type
        /// received under two ids stays apart.
        /// </summary>
        public List<KeyValuePair<short, MessageBase>> got = new List<KeyValuePair<short, MessageBase>>();
        public int id;
        public int tableId;
        /// <summary>
        /// Static and shared by every Peer: maps a message type to the id it was last registered
        /// under. Empty is registered for both WrongVersionId and ReconnectFailedId, so by type it
        /// resolves to ReconnectFailedId; tests reading either pass the id explicitly.
        /// </summary>
        static readonly Dictionary<System.Type, short> ids = new Dictionary<System.Type, short>();

        public Peer(int port)
        {
            On<TableList>(TableListId);
            On<TableJoined>(TableJoinedId);
            On<TableState>(TableStateId);
            On<EnableStartCustomGame>(EnableStartCustomGameId);
            On<LeaveConfirm>(LeaveConfirmId);
            On<Empty>(WrongVersionId);
            On<Empty>(ReconnectFailedId);
            On<StartGame>(StartGameId);
            On<ServerMessage.Move>(MoveId);
            On<ChangeState>(ChangeStateId);
            On<EndRound>(EndRoundId);
            On<TimeoutCountdown>(TimeoutCountdownId);
            On<PlayerRemovedByTimeout>(PlayerRemovedByTimeoutId);
            On<RecieveMessageConfirm>(ReceiveMessageConfirmId);
            client.Connect("localhost", port);
            Kit.Until(() => client.isConnected, 5f, "connection");
        }

        void On<T>(short msgId) where T : MessageBase, new()
        {
            ids[typeof(T)] = msgId;
            client.RegisterHandler(msgId, m =>
            {
                T msg = m.ReadMessage<T>();
                got.Add(new KeyValuePair<short, MessageBase>(msgId, msg));
                // The ids are captured before the confirmation below, so confirming a StartGame or
                // TableJoined already carries the new player or table id.
                if (msg is StartGame start)
                    id = start.playerId;
                if (msg is TableJoined joined && joined.isJoined)
                    tableId = joined.tableId;
                // A message type with a public field named msgNo is confirmed back with that
                // number; for other types GetField returns null and nothing is sent. The cast
                // needs the field to be an int.
                System.Reflection.FieldInfo no = typeof(T).GetField("msgNo");
                if (no != null)
                    client.Send(RecieveConfirmId, new RecieveConfirm { tableId = tableId, playerId = id, msgNo = (int)no.GetValue(msg) });
            });
        }

        public List<T> All<T>(short msgId = 0) where T : MessageBase
        {
            // A zero msgId means the id is looked up by type; All<MessageBase>() without an id
            // would fail, as MessageBase is never registered.
            short key = msgId != 0 ? msgId : ids[typeof(T)];
            return got.FindAll(p => p.Key == key).ConvertAll(p => (T)p.Value);
        }

        public T Last<T>() where T : MessageBase
        {
            List<T> all = All<T>();
            return all.Count > 0 ? all[all.Count - 1] : null;
        }

        public void Send(short msgId, MessageBase msg)
        {
            client.Send(msgId, msg);
            // 0.1 s of simulated time lets the server handle the request and its replies reach
            // this client before the caller checks them.
            Kit.Run(0.1f);
        }

        public void Join(int table)
        {
            Send(JoinTableRequestId, new JoinTableRequest { tableId = table, nickname = "J" });
        }

        public ChangeState MyTurn()
        {
            ChangeState s = Last<ChangeState>();
            // Only the latest ChangeState counts: this peer is on turn when it marks an active
            // player whose queue id equals this peer's id, otherwise null.
            return s != null && s.isPlayerActive && s.queuePlayerId == id ? s : null;
        }
    }

    static MasterServer Server(out int port)
    {
        EngineLoop.Reset(Kit.NewData());
        // A fixed seed makes Unity's random draws repeat from run to run.
        Random.InitState(5);
        port = Kit.FreePort();
        MasterServer server = ServerScene.Build(port);
        EngineLoop.Frame(0.02f);
        return server;
    }

    static Peer Create(int port, int nPlayers)
    {
        // Rules of game type 1 with only the seat count changed; the empty table name leads the
        // server to call it "Table " plus its id, as a later test checks.
        RuleSet r = RecordingTable.Rules(1);
        r.nPlayers = nPlayers;
        Peer p = new Peer(port);
        p.Send(CreateTableRequestId, new CreateTableRequest { tableName = "", password = "", ruleSet = JsonUtility.ToJson(r), nickname = "C" });
        return p;
    }

    /// <summary>Players fill a custom table; returned once each has the first turn's state.</summary>
    static Peer[] Game(int port, int nPlayers)
    {
        Peer[] peers = new Peer[nPlayers];
        peers[0] = Create(port, nPlayers);
        for (int i = 1; i < nPlayers; i++)
        {
            peers[i] = new Peer(port);
            peers[i].Join(peers[0].tableId);
        }
        // Polls up to 10 s; the table starts itself once the last seat is filled.
        Kit.Until(() => System.Array.TrueForAll(peers, p => p.Last<ChangeState>() != null), 10f, "first turn");
        return peers;
    }

    static Peer OnTurn(IEnumerable<Peer> peers)
    {
        return new List<Peer>(peers).Find(p => p.MyTurn() != null);
    }

    static void Leave(Peer p)
    {
        p.Send(LeaveTableId, new LeaveTable { tableId = p.tableId, playerId = p.id });
    }

    [Fact]
    public void LobbyRefusesAnOldClientAndListsOnlyTablesOfItsGameType()
    {
        Server(out int port);
        Peer p = new Peer(port);
        p.Send(OpenLobbyId, new OpenLobby { clientVersion = 0.9f, gameType = 2 });
        // Version 0.9 is refused while the later 1.0 requests are not, so exactly one refusal is
        // counted at the end.
        Assert.Single(p.All<MessageBase>(WrongVersionId));
        p.Send(OpenLobbyId, new OpenLobby { clientVersion = 1.0f, gameType = 1 });
        // At start no table of game type 1 exists, while game type 2 lists two default tables.
        Assert.Empty(p.All<MessageBase>(TableListId));
        p.Send(OpenLobbyId, new OpenLobby { clientVersion = 1.0f, gameType = 2 });
        List<TableList> tables = p.All<TableList>();
        Assert.Equal(2, tables.Count);
        Assert.True(tables.TrueForAll(t => t.isDefault));
        Assert.Single(p.All<MessageBase>(WrongVersionId));
    }

    [Fact]
    public void RequestsAboutATableThatIsGoneAreAnswered()
    {
        Server(out int port);
        Peer p = new Peer(port);
        // Table 99 was never created, yet each request is answered: reconnect fails, leaving is
        // confirmed as not a timeout, and joining is refused.
        p.Send(ReconnectedID, new Reconnected { tableId = 99, playerId = 4 });
        Assert.Single(p.All<MessageBase>(ReconnectFailedId));
        p.tableId = 99;
        Leave(p);
        Assert.False(p.Last<LeaveConfirm>().isDisconnectByTimeout);
        p.Join(99);
        Assert.False(p.Last<TableJoined>().isJoined);
    }

    [Fact]
    public void OpenTableTracksJoiningLeavingAndClosesWhenEmpty()
    {
        MasterServer server = Server(out int port);
        Peer lobby = new Peer(port);
        lobby.Send(OpenLobbyId, new OpenLobby { clientVersion = 1.0f, gameType = 1 });
        Peer a = Create(port, 3);
        // With one of three seats taken the creator cannot start yet; a second player enables it.
        Assert.False(a.Last<EnableStartCustomGame>().isEnable);
        TableList listed = lobby.Last<TableList>();
        Assert.Equal(a.tableId, listed.tableId);
        Assert.Equal("Table " + a.tableId, listed.tableName);

        Peer b = new Peer(port);
        b.Join(a.tableId);
        Assert.True(a.Last<EnableStartCustomGame>().isEnable);
        Assert.Equal(2, a.Last<TableState>().nActivePlayers);
        Assert.Equal(2, lobby.Last<TableState>().nActivePlayers);
        b.Send(CancelTableJoiningId, new CancelTableJoining { tableId = a.tableId });
        Assert.False(a.Last<EnableStartCustomGame>().isEnable);
        Assert.Equal(1, a.Last<TableState>().nActivePlayers);

        // A joined player who drops the connection leaves too.
        b.Join(a.tableId);
        Assert.Equal(2, a.Last<TableState>().nActivePlayers);
        b.client.Disconnect();
        Kit.Run(0.2f);
        Assert.Equal(1, a.Last<TableState>().nActivePlayers);

        a.Send(CancelTableJoiningId, new CancelTableJoining { tableId = a.tableId });
        // The creator leaving empties the table, which is announced closed and dropped from
        // openTables.
        Assert.True(lobby.Last<TableState>().isClosed);
        Assert.DoesNotContain(server.openTables, t => t.id == a.tableId);
    }

    [Fact]
    public void TablesStartWhenFullOnTheCreatorsWordOrAfterTheDefaultWait()
    {
        MasterServer server = Server(out int port);
        Peer[] full = Game(port, 2);
        Assert.NotEqual(full[0].id, full[1].id);
        Assert.Equal(new[] { full[0].id, full[1].id }, full[1].Last<StartGame>().playersId);

        Peer a = Create(port, 4), b = new Peer(port);
        b.Join(a.tableId);
        a.Send(StartCustomGameId, new StartCustomGame { tableId = a.tableId });
        StartGame start = b.Last<StartGame>();
        Assert.Equal(2, start.playersId.Length);
        // Started early by its creator, the table sends its rules with nPlayers cut from 4 to the
        // 2 present.
        Assert.Equal(2, JsonUtility.FromJson<RuleSet>(start.ruleSet).nPlayers);

        // A default table waits 30 s for more players, then starts and is replaced by a new one.
        int defaultId = server.openTables[0].id;
        a = new Peer(port);
        b = new Peer(port);
        a.Join(defaultId);
        b.Join(defaultId);
        Kit.Run(25f);
        // 25 s after the joins the table still waits; by 31 s it has started.
        Assert.Null(b.Last<StartGame>());
        Kit.Run(6f);
        Assert.Equal(2, b.Last<StartGame>().playersId.Length);
        // The started default table is replaced, so the count stays 2 but with a new id in its
        // place.
        Assert.Equal(2, server.openTables.Count);
        Assert.DoesNotContain(server.openTables, t => t.id == defaultId);

        // A lone player who waited out the 30 s and left leaves a full wait for the next ones.
        defaultId = server.openTables[1].id;
        a = new Peer(port);
        a.Join(defaultId);
        Kit.Run(31f);
        a.Send(CancelTableJoiningId, new CancelTableJoining { tableId = defaultId });
        // After a lone player waits 31 s and leaves, a rejoin plus a second player still wait a
        // full 30 s, so the earlier wait does not carry over.
        a.Join(defaultId);
        b = new Peer(port);
        b.Join(defaultId);
        Kit.Run(25f);
        Assert.Null(b.Last<StartGame>());
        Kit.Run(6f);
        Assert.NotNull(b.Last<StartGame>());
    }

    [Fact]
    public void StopTurnsNewPlayersAwayAndRestartOpensTheDefaultTablesOnce()
    {
        MasterServer server = Server(out int port);
        server.btnStop.onClick.Invoke();
        Peer p = new Peer(port);
        p.Send(OpenLobbyId, new OpenLobby { clientVersion = 1.0f, gameType = 2 });
        Assert.Empty(server.lobbyPlayers[2]);

        // After restart exactly two tables are open and listed, so the default tables are not
        // opened a second time.
        server.btnRestart.onClick.Invoke();
        Kit.Run(0.5f);
        Assert.Equal(2, server.openTables.Count);
        p = new Peer(port);
        p.Send(OpenLobbyId, new OpenLobby { clientVersion = 1.0f, gameType = 2 });
        Assert.Equal(2, p.All<TableList>().Count);
    }

    [Fact]
    public void TurnWithAStaleNumberIsRefusedAndTheRightOneIsPlayed()
    {
        Server(out int port);
        Peer p = OnTurn(Game(port, 2));
        int msgNo = p.MyTurn().msgNo;
        int moves = p.All<MessageBase>(MoveId).Count;
        // A turn carrying the previous number is answered with an unconfirmed receipt and produces
        // no move.
        p.Send(TurnID, new Turn { tableId = p.tableId, msgNo = msgNo - 1, playerId = p.id, type = 2, suit = "" });
        Assert.False(p.Last<RecieveMessageConfirm>().isConfirmed);
        Assert.Equal(moves, p.All<MessageBase>(MoveId).Count);

        p.Send(TurnID, new Turn { tableId = p.tableId, msgNo = msgNo, playerId = p.id, type = 2, suit = "" });
        Kit.Run(1f);
        Assert.True(p.Last<RecieveMessageConfirm>().isConfirmed);
        // The accepted turn yields a Move from the play pile onto the pile numbered with this
        // player's id.
        ServerMessage.Move drawn = p.Last<ServerMessage.Move>();
        Assert.Equal(Const.PLAY_PILE_ID, drawn.sourcePileId);
        Assert.Equal(p.id, drawn.targetPileId);
    }

    [Fact]
    public void IdleTurnsCountDownTimeOutAndTheFourthRemovesThePlayer()
    {
        Server(out int port);
        Peer[] peers = Game(port, 2);
        Peer first = OnTurn(peers);
        Peer other = first == peers[0] ? peers[1] : peers[0];

        // 5 s a turn plus a bank of 10: the countdown is announced at 7 s left.
        Kit.Run(7.5f);
        Assert.Null(first.Last<TimeoutCountdown>());
        Kit.Run(1.5f);
        // By 9 s the countdown has been announced with 7 s left; at 7.5 s it had not.
        Assert.Equal(7, first.Last<TimeoutCountdown>().time);
        Kit.Run(8f);
        Assert.NotNull(other.MyTurn());
        // After 17 s the turn has passed to the other player, and a card was moved onto the
        // timed-out player's pile.
        Assert.Equal(first.id, other.Last<ServerMessage.Move>().targetPileId);

        // Both stay idle: the first to time out four times is sent away, and the other wins.
        Kit.Until(() => first.Last<LeaveConfirm>() != null, 60f, "removal");
        Assert.True(first.Last<LeaveConfirm>().isDisconnectByTimeout);
        List<int> turns = first.All<ChangeState>().FindAll(s => s.isPlayerActive && s.queuePlayerId == first.id).ConvertAll(s => s.msgNo);
        // The four timed-out turns are told apart by their distinct msgNo values.
        Assert.Equal(4, new HashSet<int>(turns).Count);
        Kit.Run(3f);
        EndRound end = other.Last<EndRound>();
        Assert.Equal((int)GameState.EndOfGameOppLeave, end.gameState);
        Assert.Equal(other.id, end.winnerId);
    }

    [Fact]
    public void LeavingOnTurnRemovesThePlayerAndTheLastOneLeftWins()
    {
        Server(out int port);
        List<Peer> rest = new List<Peer>(Game(port, 3));
        Peer leaver = OnTurn(rest);
        rest.Remove(leaver);
        // After 9 s idle a countdown has reached a player not on turn; its msgNo is kept for
        // comparison later.
        Kit.Run(9f);
        int warned = rest[0].Last<TimeoutCountdown>().msgNo;
        Leave(leaver);
        Kit.Run(1f);
        Assert.False(leaver.Last<LeaveConfirm>().isDisconnectByTimeout);
        // A voluntary leave is still announced to the others as PlayerRemovedByTimeout with the
        // leaver's id, but not to the leaver.
        Assert.Equal(leaver.id, rest[0].Last<PlayerRemovedByTimeout>().playerId);
        Assert.Null(leaver.Last<PlayerRemovedByTimeout>());
        Peer next = OnTurn(rest);
        Assert.NotNull(next);
        // The next player idle on turn is warned as well.
        Kit.Run(9f);
        Assert.True(next.Last<TimeoutCountdown>().msgNo > warned);

        rest.Remove(next);
        // With only the player on turn and one other left, that other leaving ends the game with
        // the player on turn as winner.
        Leave(rest[0]);
        Kit.Run(3f);
        EndRound end = next.Last<EndRound>();
        Assert.Equal((int)GameState.EndOfGameOppLeave, end.gameState);
        Assert.Equal(next.id, end.winnerId);
    }
}
