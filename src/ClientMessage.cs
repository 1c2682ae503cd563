/*
 * Defines the messages a client sends to the server and the short IDs they are registered under.
 * Each class derives from MessageBase and writes its fields by hand. Deserialize must read the
 * same fields, in the same order and with the same types, that Serialize writes, or every later
 * field is misread. Integer fields go out as packed unsigned 32-bit values and are cast back to
 * int on read.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ClientMessage
{
    /// <summary>
    /// Both ends must register a message under the same ID for it to reach its handler.
    /// </summary>
    public const short OpenLobbyId = 200;
    public const short CreateTableRequestId = 201;
    public const short JoinTableRequestId = 202;
    public const short CancelTableJoiningId = 204;
    public const short StartCustomGameId = 206;
    public const short LeaveTableId = 210;
    public const short ReconnectedID = 211;
    public const short TurnID = 212;
    public const short RecieveConfirmId = 213;

    public class OpenLobby : MessageBase
    {
        /// <summary>
        /// Written as a 4-byte float through the Write(float) overload and read back with
        /// ReadSingle.
        /// </summary>
        public float clientVersion;
        public int gameType;
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(clientVersion);
            // Packed encoding uses fewer bytes for small values; a negative int becomes a large
            // uint, and the cast back on read restores it.
            writer.WritePackedUInt32((uint)gameType);
        }

        public override void Deserialize(NetworkReader reader)
        {
            clientVersion = reader.ReadSingle();
            gameType = (int)reader.ReadPackedUInt32();
        }
    }

    public class CreateTableRequest : MessageBase
    {
        public string tableName;
        public string password;

        /// <summary>
        /// JSON text produced by JsonUtility in ClientManager.SendCreateTable.
        /// </summary>
        public string ruleSet;        

        public string nickname;
        /// <summary>
        /// Four strings in a fixed order: name, password, rules, nickname.
        /// </summary>
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(tableName);
            writer.Write(password);
            writer.Write(ruleSet);
            writer.Write(nickname);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableName = reader.ReadString();
            password = reader.ReadString();
            ruleSet = reader.ReadString();
            nickname = reader.ReadString();
        }
    }

    public class JoinTableRequest : MessageBase
    {
        public int tableId;
        
        public string nickname;
        public string password;
        public override void Serialize(NetworkWriter writer)
        {
            // The wire order is tableId, nickname, password, which differs from the declaration
            // order; only the order shared by Serialize and Deserialize matters.
            writer.WritePackedUInt32((uint)tableId);
            writer.Write(nickname);
            writer.Write(password);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
            nickname = reader.ReadString();
            password = reader.ReadString();
        }
    }

    public class JoinDefaultTable : MessageBase
    {
        /// <summary>
        /// Carries the same float version and packed gameType as OpenLobby, with a nickname placed
        /// between them.
        /// </summary>
        public float clientVersion;
        public string nickname;
        public int gameType;

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(clientVersion);
            writer.Write(nickname);
            writer.WritePackedUInt32((uint)gameType);
        }

        public override void Deserialize(NetworkReader reader)
        {
            clientVersion = reader.ReadSingle();
            nickname = reader.ReadString();
            gameType = (int)reader.ReadPackedUInt32();
        }
    }
    public class CancelTableJoining : MessageBase
    {
        public int tableId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)tableId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
        }
    }

    public class PlayerReadyToPlay : MessageBase
    {
        public int tableId;
        public int playerId;
        public string nickname;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)tableId);
            writer.WritePackedUInt32((uint)playerId);
            writer.Write(nickname);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
            playerId = (int)reader.ReadPackedUInt32();
            nickname = reader.ReadString();
        }
    }

    public class Turn : MessageBase
    {
        public int tableId;
        /// <summary>
        /// Copied from ClientManager.playerTurnMessageNo, which ties the turn to the state that
        /// allowed it.
        /// </summary>
        public int msgNo;
        public int playerId;

        public int type; // id: 0 = putDown; 1 = chooseSuit; 2 = pushPlay
        /// <summary>
        /// Stays 0 when SendTurn gets no card (types 1 and 2), but it is still always written.
        /// </summary>
        public int cardID;
        /// <summary>
        /// string.Empty for every type except a suit choice.
        /// </summary>
        public string suit;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)tableId);
            writer.WritePackedUInt32((uint)msgNo);
            writer.WritePackedUInt32((uint)playerId);
            writer.WritePackedUInt32((uint)type);
            writer.WritePackedUInt32((uint)cardID);
            writer.Write(suit);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
            msgNo = (int)reader.ReadPackedUInt32();
            playerId = (int)reader.ReadPackedUInt32();
            type = (int)reader.ReadPackedUInt32();
            cardID = (int)reader.ReadPackedUInt32();
            suit = reader.ReadString();
        }
    }

    /// <summary>
    /// ClientManager resends the same instance every second until the server confirms the leave.
    /// </summary>
    public class LeaveTable : MessageBase
    {
        public int tableId;
        public int playerId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)tableId);
            writer.WritePackedUInt32((uint)playerId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
            playerId = (int)reader.ReadPackedUInt32();
        }
    }

    /// <summary>
    /// Carries the table and player ids the client held before its connection dropped.
    /// </summary>
    public class Reconnected : MessageBase
    {
        public int tableId;
        public int playerId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)tableId);
            writer.WritePackedUInt32((uint)playerId);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
            playerId = (int)reader.ReadPackedUInt32();
        }
    }

    public class StartCustomGame : MessageBase
    {
        public int tableId;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)tableId);      
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
        }
    }

    /// <summary>
    /// Confirms one numbered server message; ClientManager sends it from RegisterRecievedMessage
    /// and from OnStartGame.
    /// </summary>
    public class RecieveConfirm : MessageBase
    {
        public int tableId;
        public int playerId;
        public int msgNo;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)tableId);
            writer.WritePackedUInt32((uint)playerId);       
            writer.WritePackedUInt32((uint)msgNo);
        }

        public override void Deserialize(NetworkReader reader)
        {
            tableId = (int)reader.ReadPackedUInt32();
            playerId = (int)reader.ReadPackedUInt32();
            msgNo = (int)reader.ReadPackedUInt32();
        }
    }
}
