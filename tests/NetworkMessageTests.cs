/*
 * Round-trips server messages through NetworkWriter and NetworkReader, and feeds written messages
 * straight into ClientManager's private handlers. Echo compares JSON of the sent and the read-back
 * object, so a field that Serialize or Deserialize loses or mixes up shows as a string difference.
 * Deliver wraps the bytes in a NetworkMessage and calls a handler by name through reflection, with
 * no network in between. The client test uses this to check that a repeated StartGame builds one
 * ClientTable and that Move messages are applied by msgNo.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

/// <summary>Messages read back what was written; ClientManager applies numbered ones in order, once.</summary>
public class NetworkMessageTests
{
    /// <summary>
    /// IncludeFields makes System.Text.Json write public fields, which it skips by default; without
    /// it field data would not reach the JSON and differences would go unseen.
    /// </summary>
    static readonly System.Text.Json.JsonSerializerOptions Fields = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };

    /// <summary>Writes the message, reads it back whole, and returns both as JSON.</summary>
    static string[] Echo<T>(T sent) where T : MessageBase, new()
    {
        NetworkWriter writer = new NetworkWriter();
        sent.Serialize(writer);
        NetworkReader reader = new NetworkReader(writer.ToArray());
        T got = new T();
        got.Deserialize(reader);
        // Deserialize must consume every byte written, so a reader that stops early fails even
        // when the JSON agrees.
        Assert.Equal(reader.Length, (int)reader.Position);
        return new[] { System.Text.Json.JsonSerializer.Serialize(sent, Fields), System.Text.Json.JsonSerializer.Serialize(got, Fields) };
    }

    [Fact]
    public void StartGameStartRoundAndEndRoundReadBackTheirArraysAndCards()
    {
        // Covers an id beyond the 16-bit range, a non-ASCII name and an empty name.
        string[] echo = Echo(new ServerMessage.StartGame { playerId = 300, ruleSet = JsonUtility.ToJson(DefaultRules.Get(2)),
            playersId = new[] { 4, 300, 70000 }, playerNames = new[] { "Flint", "Пью", "" } });
        Assert.Equal(echo[0], echo[1]);
        // Arrays left null are read back as empty ones, so only the read side is checked here and
        // the two JSON strings are not compared.
        echo = Echo(new ServerMessage.StartGame { ruleSet = "" });
        Assert.Contains("\"playersId\":[]", echo[1]);
        Assert.Contains("\"playerNames\":[]", echo[1]);

        // Flags and score fields set beside Set must survive, including a negative scoreIfLastCard
        // and a fractional value.
        Card joker = new Card { anyNext = true, wildcard = true, scoreIfLastCard = -7 };
        joker.Set(1000, "W", "R", 50, 3.5f);
        Card draw = new Card { rule = Key.drawAndPassNext, ruleParameter = 2, scoreRule = Key.scoreIfRemainCards, scoreRuleParameter = 15 };
        draw.Set(0, "7", "S", 7, 23f);
        echo = Echo(new ServerMessage.StartRound { msgNo = 241, playPile = new[] { joker, draw } });
        Assert.Equal(echo[0], echo[1]);

        echo = Echo(new ServerMessage.EndRound { msgNo = 2300, gameState = (int)GameState.EndOfGame, winnerId = -1,
            playerIDs = new[] { 4, 5, 6 }, roundScores = new[] { -60, 0, 250 }, scores = new[] { -20, 100, 70000 },
            wasScoreResets = new[] { false, true, false }, isGameOvers = new[] { false, false, true } });
        Assert.Equal(echo[0], echo[1]);
        Assert.Contains("-60", echo[1]);
    }

    static void Deliver(ClientManager cm, string handler, MessageBase message)
    {
        NetworkWriter writer = new NetworkWriter();
        message.Serialize(writer);
        // Only the reader is filled in; the handler reads the message from it.
        NetworkMessage netmsg = new NetworkMessage();
        netmsg.reader = new NetworkReader(writer.ToArray());
        // The handlers are private instance methods, hence NonPublic | Instance; a handler name
        // that does not exist makes GetMethod return null and the call throw.
        typeof(ClientManager).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cm, new object[] { netmsg });
    }

    static ServerMessage.Move Move(int msgNo, int cardId)
    {
        return new ServerMessage.Move { msgNo = msgNo, sourcePileId = Const.PLAY_PILE_ID, cardId = cardId, targetPileId = Const.DISCARD_PILE_ID };
    }

    [Fact]
    public void ClientAppliesServerMessagesInOrderAndIgnoresLateOnes()
    {
        GameManager gm = Kit.Client();
        ClientManager cm = ClientManager.instance;
        cm.client = new NetworkClient(); // never connected: the receipts it sends go nowhere

        ServerMessage.StartGame start = new ServerMessage.StartGame { playerId = 5, ruleSet = JsonUtility.ToJson(RecordingTable.Rules(1)),
            playersId = new[] { 4, 5 }, playerNames = new[] { "A", "B" } };
        Deliver(cm, "OnStartGame", start);
        // The second StartGame is identical, and the Single assertion below expects it not to add
        // a second ClientTable.
        Deliver(cm, "OnStartGame", start);
        Kit.Run(0.1f);
        Assert.Single(gm.GetComponents<ClientTable>());
        ClientTable table = gm.GetComponent<ClientTable>();
        Assert.Equal(5, table.hands[0].player.id);

        // StartRound itself carries msgNo 1, so the first Move the client can apply is number 2.
        ServerMessage.StartRound round = new ServerMessage.StartRound { msgNo = 1, playPile = new Card[4] };
        for (int i = 0; i < 4; i++)
        {
            round.playPile[i] = new Card();
            round.playPile[i].Set(i, "9TJQ".Substring(i, 1), "S", 0, 0f);
        }
        Deliver(cm, "OnStartRound", round);
        Assert.Equal(4, table.playPile.cardControls.Count);

        // msgNo 3 arrives early and must wait, so nothing is discarded yet.
        Deliver(cm, "OnMove", Move(3, 2));
        Assert.Empty(table.discardPile.cardControls);
        // Trace: 2 (card 1) is applied and lets the held 3 (card 2) follow; the second 2 (card 3)
        // and the late 1 (card 3) are dropped; 4 (card 0) is applied. The discard becomes 1, 2, 0,
        // and card 3 stays in the play pile.
        Deliver(cm, "OnMove", Move(2, 1));
        Deliver(cm, "OnMove", Move(2, 3));
        Deliver(cm, "OnMove", Move(1, 3));
        Deliver(cm, "OnMove", Move(4, 0));
        Assert.Equal(new[] { 1, 2, 0 }, table.discardPile.cardControls.ConvertAll(c => c.card.id).ToArray());
        Assert.Single(table.playPile.cardControls);
    }
}
