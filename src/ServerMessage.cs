/*
 * Defines the server's network messages: each short constant is the id sent together with the
 * MessageBase subclass of the same name. Every class with fields writes them in a fixed order in
 * Serialize and reads them back in that order in Deserialize, so the line order is the wire format
 * and client and server must change together. Integers travel as packed unsigned 32-bit values
 * through casts. Game messages carry msgNo, which RemotePlayer.RecieveConfirm matches to drop a
 * message from its resend buffer.
 */
using UnityEngine;
using UnityEngine.Networking;
using Unity;

public class ServerMessage
{
    public const short TableListId = 101;
    public class TableList : MessageBase
    {
        public int tableId;
        public string tableName;
        /// <summary>
        /// Rule set as JSON text from JsonUtility.ToJson, so both ends need matching RuleSet field
        /// names.
        /// </summary>
        public string ruleSet;
        public int nCurrentPlayers;
        /// <summary>
        /// Holds either an empty string or "*", revealing only whether a password is set.
        /// </summary>
        public string password;
        /// <summary>
        /// True for tables whose defaultType isn't -1.
        /// </summary>
        public bool isDefault;

        public override void Serialize(NetworkWriter writer)
        {
            // The packed form stores small values in fewer bytes; the uint cast keeps the bit
            // pattern, so the int cast on read restores the value.
            writer.WritePackedUInt32((uint)tableId);
            writer.Write(tableName);
            writer.Write(ruleSet);
            writer.WritePackedUInt32((uint)nCurrentPlayers);
            writer.Write(password);
            writer.Write(isDefault);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
            tableName = reader.ReadString();
            ruleSet = reader.ReadString();
            nCurrentPlayers = (int)reader.ReadPackedUInt32();
            password = reader.ReadString();
            isDefault = reader.ReadBoolean();
        }
    }

    public const short TableJoinedId = 103;    
    public class TableJoined : MessageBase
    {
        public bool isJoined;
        public int tableId;
        public int nActivePlayers;
        public int nPlayers;

        public override void Serialize(NetworkWriter writer)
        {            
            // Unlike TableState, the flag comes first here; each class has its own order.
            writer.Write(isJoined);
            writer.WritePackedUInt32((uint)tableId);
            writer.WritePackedUInt32((uint)nActivePlayers);
            writer.WritePackedUInt32((uint)nPlayers);
        }

        public override void Deserialize(NetworkReader reader)
        {
            isJoined = reader.ReadBoolean();
            tableId = (int)reader.ReadPackedUInt32();            
            nActivePlayers = (int)reader.ReadPackedUInt32();
            nPlayers = (int)reader.ReadPackedUInt32();
        }
    }

    public const short TableStateId = 104;
    public class TableState : MessageBase
    {
        public int tableId;
        /// <summary>
        /// OpenTable sends true when the table starts or closes, false for count updates.
        /// </summary>
        public bool isClosed;
        /// <summary>
        /// Seated players so far, compared with the seat count in nPlayers.
        /// </summary>
        public int nActivePlayers;
        public int nPlayers;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)tableId);            
            writer.Write(isClosed);
            writer.WritePackedUInt32((uint)nActivePlayers);
            writer.WritePackedUInt32((uint)nPlayers);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
            isClosed = reader.ReadBoolean();
            nActivePlayers = (int)reader.ReadPackedUInt32();
            nPlayers = (int)reader.ReadPackedUInt32();
        }
    }

    public const short EnableStartCustomGameId = 105;
    public class EnableStartCustomGame : MessageBase
    {
        /// <summary>
        /// True once a player-made table has two or more seated players.
        /// </summary>
        public bool isEnable;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(isEnable);
        }

        public override void Deserialize(NetworkReader reader)
        {
            isEnable = reader.ReadBoolean();
        }
    }

    public const short LeaveConfirmId = 106;
    public class LeaveConfirm : MessageBase
    {
        /// <summary>
        /// ServerTable sets this true only when it removes a player after four timeouts in a row.
        /// </summary>
        public bool isDisconnectByTimeout;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(isDisconnectByTimeout);
        }

        public override void Deserialize(NetworkReader reader)
        {
            isDisconnectByTimeout = reader.ReadBoolean();
        }
    }

    public const short WrongVersionId = 107;
    public const short ReconnectFailedId = 108;

    public const short StartGameId = 109;
    public class StartGame : MessageBase
    {
        /// <summary>
        /// ServerTable fills this with its counter without advancing it, so on a fresh table it is
        /// 0.
        /// </summary>
        public int msgNo;
        /// <summary>
        /// Differs per recipient: it is that client's own id, while playersId and playerNames list
        /// everyone in seating order, index for index.
        /// </summary>
        public int playerId;
        public string ruleSet;
        public int[] playersId;
        public string[] playerNames;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)msgNo);
            writer.WritePackedUInt32((uint)playerId);
            writer.Write(ruleSet);
            GeneratedNetworkCode._WriteArrayInt32_None(writer, playersId);
            GeneratedNetworkCode._WriteArrayString_None(writer, playerNames);
        }

        public override void Deserialize(NetworkReader reader)
        {
            msgNo = (int)reader.ReadPackedUInt32();
            playerId = (int)reader.ReadPackedUInt32();
            ruleSet = reader.ReadString();
            playersId = GeneratedNetworkCode._ReadArrayInt32_None(reader);
            playerNames = GeneratedNetworkCode._ReadArrayString_None(reader);
        }
    }

    public const short StartRoundId = 110;
    public class StartRound : MessageBase
    {
        public int msgNo;
        /// <summary>
        /// The play pile in the order of ServerTable's list.
        /// </summary>
        public Card[] playPile;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)msgNo);
            GeneratedNetworkCode._WriteArrayCard_None(writer, playPile);
        }

        public override void Deserialize(NetworkReader reader)
        {
            msgNo = (int)reader.ReadPackedUInt32();
            playPile = GeneratedNetworkCode._ReadArrayCard_None(reader);
        }
    }

    public const short MoveId = 111;
    public class Move : MessageBase
    {
        public int msgNo;
        /// <summary>
        /// Pile and card ids are passed through unchanged from ServerTable.Move.
        /// </summary>
        public int sourcePileId;
        public int cardId;
        public int targetPileId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)msgNo);
            writer.WritePackedUInt32((uint)sourcePileId);
            writer.WritePackedUInt32((uint)cardId);
            writer.WritePackedUInt32((uint)targetPileId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            msgNo = (int)reader.ReadPackedUInt32();
            sourcePileId = (int)reader.ReadPackedUInt32();
            cardId = (int)reader.ReadPackedUInt32();
            targetPileId = (int)reader.ReadPackedUInt32();
        }
    }

    public const short ChangeStateId = 112;
    public class ChangeState : MessageBase
    {
        public int msgNo;
        /// <summary>
        /// True when this message hands the turn to queuePlayerId; ServerTable then waits for a
        /// turn that echoes this msgNo.
        /// </summary>
        public bool isPlayerActive;
        public int queuePlayerId;
        /// <summary>
        /// The GameState enum cast to int, so its numeric values are part of the format.
        /// </summary>
        public int gameState;
        public int nDrawCards;
        public string requiredSuit;
        public string requiredRank;
        public bool canTakeCard;
        public bool isClockwise;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)msgNo);
            writer.Write(isPlayerActive);
            writer.WritePackedUInt32((uint)queuePlayerId);
            writer.WritePackedUInt32((uint)gameState);
            writer.WritePackedUInt32((uint)nDrawCards);
            writer.Write(requiredSuit);
            writer.Write(requiredRank);
            writer.Write(canTakeCard);
            writer.Write(isClockwise);
        }

        public override void Deserialize(NetworkReader reader)
        {
            msgNo = (int)reader.ReadPackedUInt32();
            isPlayerActive = reader.ReadBoolean();
            queuePlayerId = (int)reader.ReadPackedUInt32();
            gameState = (int)reader.ReadPackedUInt32();
            nDrawCards = (int)reader.ReadPackedUInt32();
            requiredSuit = reader.ReadString();
            requiredRank = reader.ReadString();
            canTakeCard = reader.ReadBoolean();
            isClockwise = reader.ReadBoolean();
        }
    }

    public const short EndRoundId = 113;
    public class EndRound : MessageBase
    {
        public int msgNo;
        public int gameState;
        /// <summary>
        /// -1 when there is no winner; the uint cast sends it as 4294967295 and the int cast on
        /// read turns it back into -1.
        /// </summary>
        public int winnerId;
        /// <summary>
        /// Parallel arrays: index i in each describes the player whose id is playerIDs[i].
        /// </summary>
        public int[] playerIDs;
        public int[] roundScores;
        public int[] scores;
        public bool[] wasScoreResets;
        public bool[] isGameOvers;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)msgNo);
            writer.WritePackedUInt32((uint)gameState);
            writer.WritePackedUInt32((uint)winnerId);
            // The arrays follow the scalars in the same order Deserialize reads them.
            GeneratedNetworkCode._WriteArrayInt32_Copy1(writer, playerIDs);
            GeneratedNetworkCode._WriteArrayInt32_Copy2(writer, roundScores);
            GeneratedNetworkCode._WriteArrayInt32_Copy3(writer, scores);
            GeneratedNetworkCode._WriteArrayBoolean_None(writer, wasScoreResets);
            GeneratedNetworkCode._WriteArrayBoolean_Copy1(writer, isGameOvers);
        }

        public override void Deserialize(NetworkReader reader)
        {
            msgNo = (int)reader.ReadPackedUInt32();
            gameState = (int)reader.ReadPackedUInt32();
            winnerId = (int)reader.ReadPackedUInt32();
            playerIDs = GeneratedNetworkCode._ReadArrayInt32_None(reader);
            roundScores = GeneratedNetworkCode._ReadArrayInt32_None(reader);
            scores = GeneratedNetworkCode._ReadArrayInt32_None(reader);
            wasScoreResets = GeneratedNetworkCode._ReadArrayBoolean_None(reader);
            isGameOvers = GeneratedNetworkCode._ReadArrayBoolean_None(reader);
        }
    }

    public const short TimeoutCountdownId = 114;
    public class TimeoutCountdown : MessageBase
    {
        public int msgNo;
        /// <summary>
        /// Seconds left when the countdown is first sent, 7 or fewer.
        /// </summary>
        public int time;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)msgNo);
            writer.WritePackedUInt32((uint)time);
        }

        public override void Deserialize(NetworkReader reader)
        {
            msgNo = (int)reader.ReadPackedUInt32();
            time = (int)reader.ReadPackedUInt32();
        }
    }

    public const short PlayerRemovedByTimeoutId = 118;
    public class PlayerRemovedByTimeout : MessageBase
    {
        public int msgNo;
        /// <summary>
        /// Id passed to ServerTable.RemovePlayer, which runs for timeouts and also for a turn
        /// player who leaves.
        /// </summary>
        public int playerId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)msgNo);
            writer.WritePackedUInt32((uint)playerId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            msgNo = (int)reader.ReadPackedUInt32();
            playerId = (int)reader.ReadPackedUInt32();
        }
    }

    public const short ReceiveMessageConfirmId = 119;
    public class RecieveMessageConfirm : MessageBase
    {
        /// <summary>
        /// Tells the sender whether its turn carried the msgNo the table was waiting for; false
        /// means the turn was ignored.
        /// </summary>
        public bool isConfirmed;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(isConfirmed);
        }

        public override void Deserialize(NetworkReader reader)
        {
            isConfirmed = reader.ReadBoolean();
        }
    }

    public class Empty : MessageBase { }
}
