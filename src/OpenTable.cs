/*
 * Gathers players at a lobby table until a game can start, then hands the table to
 * MasterServer.CreateActiveTable. Set stores the properties, seats the creator when defaultType is
 * -1, and announces the table to the lobby connections of the rule set's game type. For any other
 * defaultType, Join runs two timers: a 30-second wait from the first join, and a 5-second window
 * restarted by each later join. The game starts once both have expired with two or more players
 * seated. A full table starts at once, and StartGame's isStarted flag stops a second start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class OpenTable : MonoBehaviour
{
    //Properties
    public int id;
    public string password;
    public RuleSet ruleSet;

    //Info
    public bool isWaitingTimeOut;
    public bool isLastJoinTimeOut;
    /// <summary>
    /// Kept so the next join can stop the running 5-second window before starting a fresh one.
    /// </summary>
    IEnumerator lastJoinTimeout;
    public bool isStarted;
    /// <summary>
    /// -1 marks a table made by a player: the creator is seated on Set and receives
    /// EnableStartCustomGame, and the timed auto-start is skipped.
    /// </summary>
    public int defaultType;
    public bool isClosed;

    //Players
    public List<JoinedPlayer> joinedPlayers = new List<JoinedPlayer>();

    public void Set(int _id, string _name, string _password, RuleSet _ruleSet, NetworkConnection creator, string nickname, int _defaultType)
    {
        id = _id;
        // name is the inherited Object name, so this renames the GameObject; SendTableProperties
        // sends it as tableName.
        name = _name;
        password = _password;
        ruleSet = _ruleSet;
        defaultType = _defaultType;

        if (defaultType == -1)
        {
            Join(creator, nickname);
        }

        AnnounceTable();
    }

    void AnnounceTable()
    {
        for (int i = 0; i < MasterServer.instance.lobbyPlayers[ruleSet.gameType].Count; i++)
        {
            SendTableProperties(MasterServer.instance.lobbyPlayers[ruleSet.gameType][i]);
        }
    }

    public void Join(NetworkConnection connClient, string nickname)
    {
        // StopAllCoroutines also cancels a last-join window still running, for example when
        // everyone left and a new first player arrives.
        if (joinedPlayers.Count == 0 && defaultType != -1)
        {
            StopAllCoroutines();
            isWaitingTimeOut = false;
            StartCoroutine(CountWaitingTime());
        }

        joinedPlayers.Add(new JoinedPlayer(connClient, nickname));

        MasterServer.instance.SendJoinResult(true, connClient, id);

        if (joinedPlayers.Count > 1 && defaultType != -1)
        {
            if (lastJoinTimeout != null)
            {
                StopCoroutine(lastJoinTimeout);
            }
            isLastJoinTimeOut = false;
            lastJoinTimeout = LastJoinTime();

            StartCoroutine(lastJoinTimeout);
        }

        // Example: with nPlayers 4, the fourth join starts the game, while the third only sends
        // the updated counts.
        if (joinedPlayers.Count == ruleSet.nPlayers)
            StartGame();
        else
        {
            SendChangeToLobbyPlayers(false);
            SendChangeToPlayers(joinedPlayers.Count);
            SendEnableStartCustomGame();
        }
    }

    void SendEnableStartCustomGame()
    {
        if (defaultType == -1)
        {
            ServerMessage.EnableStartCustomGame msg = new ServerMessage.EnableStartCustomGame();
            if (joinedPlayers.Count == 1)
            {
                msg.isEnable = false;
            }
            else if (joinedPlayers.Count >= 2)
            {
                msg.isEnable = true;
            }

            // Leave reaches here with defaultType -1 only while someone is still seated, so index
            // 0 exists.
            joinedPlayers[0].conn.Send(ServerMessage.EnableStartCustomGameId, msg);
        }
    }

    IEnumerator CountWaitingTime()
    {
        // Example: joins at 0 s and 28 s; this ends at 30 s while the 5-second window is still
        // open, so it only sets its flag, and LastJoinTime starts the game at 33 s.
        yield return new WaitForSeconds(30);

        if (joinedPlayers.Count >= 2 && isLastJoinTimeOut)
            StartGame();
        else
            isWaitingTimeOut = true;
    }

    IEnumerator LastJoinTime()
    {
        yield return new WaitForSeconds(5);

        if (joinedPlayers.Count >= 2 && isWaitingTimeOut)
            StartGame();
        else
            isLastJoinTimeOut = true;
    }

    public void StartGame()
    {
        if (!isStarted)
        {
            isStarted = true;
            SendChangeToLobbyPlayers(true);
            // Shrinks the seat count to who actually joined, so 3 players at a 4-seat table play a
            // 3-player game.
            ruleSet.nPlayers = joinedPlayers.Count;
            MasterServer.instance.CreateActiveTable(this);
        }
    }

    public void Leave(NetworkConnection conn)
    {
        joinedPlayers.Remove(GetJoinedPlayer(conn));

        // Only player-made tables close when empty; timed tables stay listed with zero players.
        if (joinedPlayers.Count <= 0 && defaultType == -1)
        {
            SendChangeToLobbyPlayers(true);
            MasterServer.instance.CloseTable(this);
        }
        else
        {
            SendEnableStartCustomGame();
            SendChangeToPlayers(joinedPlayers.Count);
            SendChangeToLobbyPlayers(false);
        }
    }

    void SendChangeToPlayers(int nActivePlayers)
    {
        ServerMessage.TableState msg = new ServerMessage.TableState();
        msg.tableId = id;
        msg.isClosed = false;
        msg.nActivePlayers = nActivePlayers;
        msg.nPlayers = ruleSet.nPlayers;
        foreach (var p in joinedPlayers)
            p.conn.Send(ServerMessage.TableStateId, msg);
    }

    /// <summary>
    /// Matches by connection reference and returns null when the connection isn't seated, which
    /// Leave's Remove then ignores.
    /// </summary>
    public JoinedPlayer GetJoinedPlayer(NetworkConnection conn)
    {
        foreach (JoinedPlayer p in joinedPlayers)
        {
            if (p.conn == conn)
                return p;
        }

        return null;
    }

    public void TryRemoveJoinedPlayer(NetworkConnection conn)
    {
        JoinedPlayer joinedPlayer = GetJoinedPlayer(conn);

        if (joinedPlayer != null)
            Leave(conn);
    }

    /// <summary>
    /// The parameter hides the isClosed field, which this leaves unchanged; true tells lobby
    /// clients the table is no longer open.
    /// </summary>
    public void SendChangeToLobbyPlayers(bool isClosed)
    {
        ServerMessage.TableState msg = new ServerMessage.TableState();
        msg.tableId = id;
        msg.isClosed = isClosed;
        msg.nActivePlayers = joinedPlayers.Count;
        msg.nPlayers = ruleSet.nPlayers;

        foreach (var conn in MasterServer.instance.lobbyPlayers[ruleSet.gameType])
        {
            conn.Send(ServerMessage.TableStateId, msg);
        }
    }

    public void SendTableProperties(NetworkConnection conn)
    {
        ServerMessage.TableList msg = new ServerMessage.TableList();
        msg.tableId = id;
        msg.tableName = name;
        msg.ruleSet = JsonUtility.ToJson(ruleSet);
        msg.nCurrentPlayers = joinedPlayers.Count;
        msg.password = password == string.Empty ? string.Empty : "*"; // only that there is one: the server checks it
        if (defaultType == -1)
            msg.isDefault = false;
        else
            msg.isDefault = true;

        conn.Send(ServerMessage.TableListId, msg);
    }
}
