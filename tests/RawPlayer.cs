/*
 * A bare NetworkClient that acts as a second participant by sending client messages directly and
 * storing what the master server sends back. The constructor registers all handlers before it
 * connects. Table lists, joins and moves pile up in lists, StartGame and ChangeState keep only the
 * latest, EnableStartCustomGame sets a flag, and the remaining registered types are only noted in
 * ids. MyTurn and Pass read the latest StartGame and ChangeState, so they are of use only once a
 * game has started.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

/// <summary>A second player on the networking stand-in: it speaks the client's messages and keeps
/// what the master server sends.</summary>
public class RawPlayer
{
    public NetworkClient client = new NetworkClient();
    public List<ServerMessage.TableList> tables = new List<ServerMessage.TableList>();
    public List<ServerMessage.TableJoined> joined = new List<ServerMessage.TableJoined>();
    public List<ServerMessage.Move> moves = new List<ServerMessage.Move>();
    /// <summary>
    /// The type of every message received, in arrival order, including those parsed through Read.
    /// </summary>
    public List<short> ids = new List<short>();
    public ServerMessage.StartGame start;
    /// <summary>
    /// Only the latest ChangeState is kept; MyTurn and Pass both rely on it.
    /// </summary>
    public ServerMessage.ChangeState state;
    public bool startEnabled;

    public RawPlayer(int port)
    {
        client.RegisterHandler(ServerMessage.TableListId, m => tables.Add(Read<ServerMessage.TableList>(m)));
        client.RegisterHandler(ServerMessage.TableJoinedId, m => joined.Add(Read<ServerMessage.TableJoined>(m)));
        client.RegisterHandler(ServerMessage.EnableStartCustomGameId, m => startEnabled = Read<ServerMessage.EnableStartCustomGame>(m).isEnable);
        client.RegisterHandler(ServerMessage.StartGameId, m => start = Read<ServerMessage.StartGame>(m));
        client.RegisterHandler(ServerMessage.MoveId, m => moves.Add(Read<ServerMessage.Move>(m)));
        client.RegisterHandler(ServerMessage.ChangeStateId, m => state = Read<ServerMessage.ChangeState>(m));
        // These types are registered only so they are received and counted; their content is not
        // read.
        foreach (short id in new short[] { ServerMessage.TableStateId, ServerMessage.WrongVersionId, ServerMessage.ReconnectFailedId,
            ServerMessage.StartRoundId, ServerMessage.EndRoundId, ServerMessage.TimeoutCountdownId, ServerMessage.LeaveConfirmId,
            ServerMessage.ReceiveMessageConfirmId, ServerMessage.PlayerRemovedByTimeoutId })
            client.RegisterHandler(id, m => ids.Add(m.msgType));
        // Connect comes last, after every handler is in place.
        client.Connect("localhost", port);
    }

    T Read<T>(NetworkMessage m) where T : MessageBase, new()
    {
        // The type is recorded before parsing, so ids lists every message the client takes in.
        ids.Add(m.msgType);
        return m.ReadMessage<T>();
    }

    public void OpenLobby(int gameType, float version = 1f)
    {
        client.Send(ClientMessage.OpenLobbyId, new ClientMessage.OpenLobby { clientVersion = version, gameType = gameType });
    }

    public void Create(string name, string password, RuleSet ruleSet, string nickname)
    {
        client.Send(ClientMessage.CreateTableRequestId, new ClientMessage.CreateTableRequest
            { tableName = name, password = password, ruleSet = UnityEngine.JsonUtility.ToJson(ruleSet), nickname = nickname });
    }

    public void Join(int tableId, string nickname)
    {
        client.Send(ClientMessage.JoinTableRequestId, new ClientMessage.JoinTableRequest { tableId = tableId, nickname = nickname });
    }

    public bool MyTurn()
    {
        // True only once a StartGame and a ChangeState have both arrived and the state names this
        // player as active and next in the queue.
        return start != null && state != null && state.isPlayerActive && state.queuePlayerId == start.playerId;
    }

    /// <summary>Takes a card or passes (Turn type 2) on the turn the last state gave.</summary>
    public void Pass()
    {
        // Sends for the most recently joined table with the id from StartGame and the msgNo of the
        // latest ChangeState; it needs a join, a start and a state already received.
        client.Send(ClientMessage.TurnID, new ClientMessage.Turn
            { tableId = joined[joined.Count - 1].tableId, playerId = start.playerId, type = 2, msgNo = state.msgNo, suit = string.Empty });
    }
}
