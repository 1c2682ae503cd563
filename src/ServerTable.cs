/*
 * Runs one started game, turning GameEngine calls into numbered messages for its players.
 * StartTable copies the open table, creates a RemotePlayer per joined player, sends each a
 * StartGame, starts the engine and destroys the open table's GameObject. StartRound, Move,
 * ChangeState and EndRound number their messages with GetMsgNo and queue one shared copy in every
 * player's resend buffer. When ChangeState hands over the turn, it records the number the reply
 * must echo and arms a turn timeout. PlayerTurn accepts only a turn carrying that number. Leaving,
 * repeated timeouts, game end and a lifetime check of over 180 minutes lead to removal or
 * MasterServer.DestroyTable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ServerTable : MonoBehaviour, ITable
{
    //Properties
    [Header("Properties")]
    public int id;
    public RuleSet ruleSet;

    //Info
    [Header("Info")]
    public int nPlayers;
    /// <summary>
    /// Players not marked as left, refreshed by CheckTableIsAlive every 60 seconds.
    /// </summary>
    public int nActivePlayers;
    /// <summary>
    /// Counts those 60-second checks, so it approximates minutes since start.
    /// </summary>
    public int lifeMinutes;

    //GameEngine
    public GameEngine gameEngine;

    //Parameters
    [Header("Parameters")]
    public int pauseBetweenRounds = 3;
    /// <summary>
    /// Base seconds per turn, before the player's timeoutBank is added.
    /// </summary>
    public int turnTimeout = 5;

    //Players
    public List<RemotePlayer> remotePlayers = new List<RemotePlayer>();

    /// <summary>
    /// Advanced before each use, so the first player gets PLAYER_ID_START_NUMBER + 1.
    /// </summary>
    int playerIdCounter = Const.PLAYER_ID_START_NUMBER;

    //Timeout
    IEnumerator timeout;
    /// <summary>
    /// Set by ChangeState; the timeout coroutine and PlayerTurn act on this player.
    /// </summary>
    RemotePlayer turnPlayer;
    /// <summary>
    /// Ensures at most one countdown message per turn; cleared when the timer ends or the turn
    /// arrives.
    /// </summary>
    bool isTimeoutNotificationSent;
    int leftTime;

    //Registred messages
    int msgNo;
    /// <summary>
    /// Number of the ChangeState that gave a player the turn; reset to 0 once a matching turn
    /// arrives.
    /// </summary>
    int waitForMessageNo;

    public void StartTable(OpenTable openTable)
    {
        id = openTable.id;
        name = openTable.name;
        ruleSet = openTable.ruleSet;
        
        // Players must exist before SendStartGame, which reads their ids and buffers.
        foreach (JoinedPlayer jPlayer in openTable.joinedPlayers)
        {
            CreatePlayer(jPlayer.conn, jPlayer.nickname);
        }

        gameEngine = gameObject.AddComponent<GameEngine>();
        List<Player> players = new List<Player>();
        foreach (RemotePlayer rp in remotePlayers)
        {
            players.Add(rp.player);
        }

        // Sent before the engine starts, so StartGame sits ahead of anything the engine sends from
        // StartGame.
        SendStartGame();

        gameEngine.StartGame(players, ruleSet, this, false, false);

        nPlayers = ruleSet.nPlayers;
        StartCoroutine(CheckTableIsAlive());
        // All needed data is already copied; ruleSet remains the same object the open table held.
        Destroy(openTable.gameObject);
    }

    IEnumerator CheckTableIsAlive()
    {
        bool isCheck = true;
        while (isCheck)
        {
            yield return new WaitForSeconds(60);

            int count = 0;
            foreach (var player in remotePlayers)
            {
                if (!player.player.isLeave)
                    count++;
            }
            nActivePlayers = count;
            lifeMinutes++;

            // The check runs every 60 seconds, so destruction comes on the 181st check, about
            // three hours in.
            if (lifeMinutes > 180)
                MasterServer.instance.DestroyTable(this);
        }
    }

    int GetNextPlayerId()
    {
        playerIdCounter++;
        return playerIdCounter;
    }
    
    public void CreatePlayer(NetworkConnection conn, string nickname)
    {
        RemotePlayer rp = Instantiate(MasterServer.instance.remotePlayerPrefab, transform).GetComponent<RemotePlayer>();
        // Renames the player's GameObject after the nickname.
        rp.name = nickname;
        rp.Set(conn, GetNextPlayerId(), nickname, this);

        remotePlayers.Add(rp);
    }

    public void ClientReconnect(NetworkConnection conn, int playerId)
    {
        // playerId must belong to a seated player, since GetRemotePlayer returns null otherwise;
        // buffered messages go to the new connection on the next resend tick.
        GetRemotePlayer(playerId).conn = conn;
    }

    public void StartRound(List<Card> playPile)
    {
        ServerMessage.StartRound msg = new ServerMessage.StartRound();

        msg.msgNo = GetMsgNo();

        Card[] playPileArr = new Card[playPile.Count];
        for(int i = 0; i < playPile.Count; i++)
        {
            playPileArr[i] = playPile[i];
        }
        msg.playPile = playPileArr;

        SendRegistredMessage(msg.msgNo, ServerMessage.StartRoundId, msg);
    }

    public void Move(int sourcePileId, int cardId, int targetPileId)
    {
        ServerMessage.Move msg = new ServerMessage.Move();

        msg.msgNo = GetMsgNo();
        msg.sourcePileId = sourcePileId;
        msg.cardId = cardId;
        msg.targetPileId = targetPileId;

        SendRegistredMessage(msg.msgNo, ServerMessage.MoveId, msg);        
    }

    public void ChangeState(bool setPlayerActive, Player queue, GameState gameState, int nDrawCards, string requiredSuit, string requiredRank, bool canTakeCard, bool isClockwise)
    {
        ServerMessage.ChangeState msg = new ServerMessage.ChangeState();

        // turnPlayer must be set before the timeout coroutine starts, because that coroutine reads
        // it.
        turnPlayer = GetRemotePlayer(queue); 

        msg.msgNo = GetMsgNo();
        msg.isPlayerActive = setPlayerActive;
        msg.queuePlayerId = queue.id;
        msg.gameState = (int)gameState;
        msg.nDrawCards = nDrawCards;
        msg.requiredSuit = requiredSuit;
        msg.requiredRank = requiredRank;
        msg.canTakeCard = canTakeCard;
        msg.isClockwise = isClockwise;

        SendRegistredMessage(msg.msgNo, ServerMessage.ChangeStateId, msg);

        if (setPlayerActive)
        {
            // The msgNo field still equals msg.msgNo here, as nothing between draws a new number.
            waitForMessageNo = msgNo;
            
            // A player who already left gets no timer; they are removed at once so the game moves
            // on.
            if (turnPlayer.player.isLeave)
            {
                RemovePlayer(queue.id);
            }
            else if(gameState != GameState.EndOfGame && gameState != GameState.EndOfGameOppLeave && gameState != GameState.EndOfRound)
            { 
                timeout = CountPlayerTimeout();
                StartCoroutine(timeout);
            }
        }
    }

    int GetMsgNo()
    {
        msgNo++;
        return msgNo;
    }

    IEnumerator CountPlayerTimeout()
    {
        // Example: turnTimeout 5 and bank 10 give 15; the loop waits for leftTime 15 down to 0,
        // about 16 s. The countdown goes out at 7, and the bank drops once for each leftTime from
        // 9 to 0, ending at 0. After two timeouts in a row the turn is 3 seconds, the countdown
        // goes out immediately, and the bank is untouched because 3 - 5 is never above leftTime.
        int turnTime;

        if (turnPlayer.timeoutCount >= 2)
        {
            turnTime = 3;
        }
        else
        {
            turnTime = turnTimeout + turnPlayer.timeoutBank;
        }
                       
        leftTime = turnTime;
        while (leftTime >= 0)
        {
            if (!isTimeoutNotificationSent && leftTime <= 7)
            {
                isTimeoutNotificationSent = true;

                ServerMessage.TimeoutCountdown msg = new ServerMessage.TimeoutCountdown();
                msg.time = leftTime;
                msg.msgNo = GetMsgNo();

                SendRegistredMessage(msg.msgNo, ServerMessage.TimeoutCountdownId, msg);
            }

            yield return new WaitForSeconds(1);

            if (turnTime - turnTimeout > leftTime)
                turnPlayer.timeoutBank--;

            leftTime--;
        }

        isTimeoutNotificationSent = false;
        turnPlayer.timeoutCount++;

        // Four timeouts in a row remove the player; fewer let the engine play the timeout.
        if (turnPlayer.timeoutCount >= 4)
            PlayerLeaveTable(turnPlayer, true);
        else
            gameEngine.PlayerTimeout();
    }

    RemotePlayer GetRemotePlayer(Player player)
    {
        foreach (RemotePlayer rp in remotePlayers)
        {
            if (player == rp.player)
            {
                return rp;
            }
        }
        return null;
    }

    public void EndRound(List<Player> players, GameState gameState, Player winner)
    {
        ServerMessage.EndRound msg = new ServerMessage.EndRound();

        msg.gameState = (int)gameState;

        // -1 signals that there is no winner.
        if(winner != null)
            msg.winnerId = winner.id;
        else
            msg.winnerId = -1;

        int[] playerIDs = new int[players.Count];
        int[] roundScores = new int[players.Count];
        int[] scores = new int[players.Count];
        bool[] wasScoreResets = new bool[players.Count];
        bool[] isGameOvers = new bool[players.Count];

        for (int i = 0; i < players.Count; i++)
        {
            playerIDs[i] = players[i].id;
            roundScores[i] = players[i].roundScore;
            scores[i] = players[i].score;
            wasScoreResets[i] = players[i].wasScoreReset;
            isGameOvers[i] = players[i].isGameOver;
        }

        msg.playerIDs = playerIDs;
        msg.roundScores = roundScores;
        msg.scores = scores;
        msg.wasScoreResets = wasScoreResets;
        msg.isGameOvers = isGameOvers;

        msg.msgNo = GetMsgNo();

        SendRegistredMessage(msg.msgNo, ServerMessage.EndRoundId, msg);

        // A finished round schedules the next one; any other state schedules table destruction
        // after 30 seconds.
        if(msg.gameState == (int)GameState.EndOfRound)
        {
            StartCoroutine(StartNextRound());
        }
        else
        {
            StartCoroutine(CloseTable());
        }        
    }

    IEnumerator CloseTable()
    {
        yield return new WaitForSeconds(30);
        MasterServer.instance.DestroyTable(this);
    }

    IEnumerator StartNextRound()
    {
        yield return new WaitForSeconds(pauseBetweenRounds);
        StartCoroutine(gameEngine.StartRound(false));
    }

    //Registred Message    
    void SendRegistredMessage(int _msgNo, short msgID, MessageBase msg)
    {
        // One shared object sits in every buffer; a client's confirmation removes it only from
        // that player's buffer.
        RegisteredMessage registeredMessage = new RegisteredMessage(_msgNo, msgID, msg);

        foreach (RemotePlayer rp in remotePlayers)
        {
            rp.PutMessageInBuffer(registeredMessage);
        }
    }

    //Request
    void SendStartGame()
    {
        ServerMessage.StartGame msg = new ServerMessage.StartGame();

        // msgNo isn't advanced here, so StartGame carries the current value, 0 on a fresh table,
        // and the first engine message gets 1.
        msg.msgNo = msgNo;
        msg.ruleSet = JsonUtility.ToJson(ruleSet);

        int nPlayers = remotePlayers.Count;
        int[] playerIds = new int[nPlayers];
        string[] playerNames = new string[nPlayers];

        for (int i = 0; i < nPlayers; i++)
        {
            playerIds[i] = remotePlayers[i].player.id;
            playerNames[i] = remotePlayers[i].player.nickname;
        }

        msg.playersId = playerIds;
        msg.playerNames = playerNames;

        foreach (RemotePlayer rp in remotePlayers)
        {
            // Each player gets a separate message because playerId differs, while the arrays are
            // shared.
            ServerMessage.StartGame playerMsg = new ServerMessage.StartGame();
            playerMsg.msgNo = msg.msgNo;
            playerMsg.ruleSet = msg.ruleSet;
            playerMsg.playersId = msg.playersId;
            playerMsg.playerNames = msg.playerNames;
            playerMsg.playerId = rp.player.id;
            RegisteredMessage registeredMessage = new RegisteredMessage(playerMsg.msgNo, ServerMessage.StartGameId, playerMsg);
            rp.PutMessageInBuffer(registeredMessage);
        }
    }

    public void PlayerTurn(ClientMessage.Turn msg)
    {
        ServerMessage.RecieveMessageConfirm confirm = new ServerMessage.RecieveMessageConfirm();

        // The sender must be seated, since rPlayer is used for the reply below.
        RemotePlayer rPlayer = GetRemotePlayer(msg.playerId);
        if (waitForMessageNo == msg.msgNo)
        {
            confirm.isConfirmed = true;
            // Clearing the number means a resent copy of the same turn is refused.
            waitForMessageNo = 0;

            if (rPlayer == turnPlayer)
            {
                isTimeoutNotificationSent = false;
                if (timeout != null)
                {
                    StopCoroutine(timeout);
                }

                turnPlayer.timeoutCount = 0;

                // Refills 3 seconds only up to 12, so the bank peaks at 15; at 13 it stays
                // unchanged.
                if (turnPlayer.timeoutBank <= 12)
                    turnPlayer.timeoutBank += 3;

                if (msg.type == 0)
                {
                    // GetPlayerCard returns null when the player doesn't hold that card id.
                    StartCoroutine(gameEngine.GameTurn(GetPlayerCard(msg.cardID, rPlayer.player)));
                }
                else if (msg.type == 1)
                {
                    gameEngine.GameTurn(msg.suit);
                }
                else if (msg.type == 2)
                {
                    StartCoroutine(gameEngine.GameTurn(false));
                }
            }
        }
        else
        {
            confirm.isConfirmed = false;
        }        

        // The reply goes directly, not through the buffer, to whoever sent the turn, whether
        // accepted or not.
        rPlayer.conn.Send(ServerMessage.ReceiveMessageConfirmId, confirm);
    }

    public RemotePlayer GetRemotePlayer(int playerId)
    {
        foreach(RemotePlayer rp in remotePlayers)
        {
            if (rp.player.id == playerId)
                return rp;
        }

        return null;
    }

    Card GetPlayerCard(int cardId, Player player)
    {
        foreach(Card card in player.cards)
        {
            if (card.id == cardId)
                return card;
        }

        return null;
    }

    //Leave Table
    public void PlayerLeaveTable(int playerId)
    {
        RemotePlayer remotePlayer = GetRemotePlayer(playerId);
        // Stops buffering first, so no later game message is queued for this player.
        remotePlayer.StopMessage();

        if(turnPlayer == remotePlayer)
        {
            isTimeoutNotificationSent = false;
            if(timeout != null)
            {
                StopCoroutine(timeout);
            }
            // For the turn player, the timer is cancelled and RemovePlayer runs so the engine can
            // continue without waiting for a timeout.
            PlayerLeaveTable(remotePlayer, false);
            RemovePlayer(remotePlayer.player.id);
        }
        else
        {
            PlayerLeaveTable(remotePlayer, false);
        }
    }

    void PlayerLeaveTable(RemotePlayer remotePlayer, bool isDisconnectByTimeout)
    {
        remotePlayer.player.isLeave = true;

        ServerMessage.LeaveConfirm msg = new ServerMessage.LeaveConfirm();
        msg.isDisconnectByTimeout = isDisconnectByTimeout;
        // Sent directly, because StopMessage may already have stopped this player's buffer.
        remotePlayer.conn.Send(ServerMessage.LeaveConfirmId, msg);
        
        //Zamer zda je jeste aspon jiny hrac naktivven
        int nPlayersActive = 0;
        Player playerActive = null;
        for(int i = 0; i < gameEngine.players.Count; i++)
        {
            if (!gameEngine.players[i].isLeave)
            {
                nPlayersActive++;
                playerActive = gameEngine.players[i];
            }
        }
        
        // Example: of three players, one leaves and two remain, so play goes on; when a second
        // leaves, the last one becomes lastGameWinner and the round ends.
        if(nPlayersActive == 1)
        {
            gameEngine.lastGameWinner = playerActive;
            StartCoroutine(gameEngine.EndOfRound(true));
        }
        else if (isDisconnectByTimeout)
        {
            RemovePlayer(remotePlayer.player.id);
        }
    }

    void RemovePlayer(int playerId)
    {
        // The engine is updated before clients learn of the removal.
        gameEngine.RemovePlayerByTimeout();

        ServerMessage.PlayerRemovedByTimeout msg = new ServerMessage.PlayerRemovedByTimeout();
        msg.playerId = playerId;
        msg.msgNo = GetMsgNo();

        SendRegistredMessage(msg.msgNo, ServerMessage.PlayerRemovedByTimeoutId, msg);
    }
}
