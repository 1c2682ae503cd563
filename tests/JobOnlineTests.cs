using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests
{
    [Fact]
    public void PrivateTableIsJoinedWithItsPasswordAndACardPlayedIsSeenByBoth()
    {
        int port = Kit.FreePort();
        GameManager gm = Kit.Menu(gameType: 2, port: port, server: true);
        PlayerPrefs.SetString(Key.playerName, "Bob");
        RawPlayer alice = new RawPlayer(port);
        RuleSet rules = DefaultRules.Get(2);
        rules.nPlayers = 3;
        Kit.Run(0.1f);
        alice.Create("Alice's table", "pw", rules, "Alice");
        Kit.Until(() => alice.joined.Count == 1, 5f, "the created table");

        Kit.Click(gm.mainMenuPanel.btnOnline);
        Kit.Until(() => gm.lobbyPanel.tables.Count == 3, 5f, "the lobby's tables");
        ListedTableControl listed = gm.lobbyPanel.tables.First(t => t.tableId == alice.joined[0].tableId);
        Assert.Equal(2, gm.lobbyPanel.tables.Count(t => t.isDefault && t.gameObject.activeSelf));
        Assert.False(listed.gameObject.activeSelf);
        gm.lobbyPanel.toggleShowPrivate.isOn = true;
        Assert.True(listed.gameObject.activeSelf);

        Kit.Click(listed.transform.GetChild(0).GetComponent<Button>());
        gm.joinTablePanel.input.text = "wrong";
        Kit.Click(gm.joinTablePanel.btnOk);
        Assert.True(gm.joinTablePanel.wrongPassword.activeSelf);
        gm.joinTablePanel.input.text = "pw";
        Kit.Click(gm.joinTablePanel.btnOk);
        Kit.Until(() => alice.startEnabled, 5f, "Start offered to the creator");

        alice.client.Send(ClientMessage.StartCustomGameId, new ClientMessage.StartCustomGame { tableId = listed.tableId });
        Kit.Until(() => gm.Table() is ClientTable && alice.start != null, 5f, "the game's start");
        ClientTable table = (ClientTable)gm.Table();
        int bob = table.hands[0].player.id;
        Assert.Equal("Alice", table.hands[2].player.nickname);

        Kit.Until(() =>
        {
            if (alice.MyTurn())
                alice.Pass();
            else
                Human.Move(gm);
            return alice.moves.Any(m => m.sourcePileId == bob && m.targetPileId == Const.DISCARD_PILE_ID);
        }, 120f, "a card played by Bob");
        ServerMessage.Move played = alice.moves.Last(m => m.sourcePileId == bob && m.targetPileId == Const.DISCARD_PILE_ID);
        Kit.Run(0.5f);
        Assert.Contains(table.discardPile.cardControls, c => c.card.id == played.cardId);
        Assert.DoesNotContain(table.hands[0].cardControls, c => c.card.id == played.cardId);
    }
}

public class MasterServerTableTests
{
    [Fact]
    public void DefaultTableWithoutPasswordFillsStartsAndIsReplaced()
    {
        int port = Kit.FreePort();
        EngineLoop.Reset(Kit.NewData());
        MasterServer server = ServerScene.Build(port);
        EngineLoop.Frame(0.02f);
        RawPlayer a = new RawPlayer(port), b = new RawPlayer(port), watcher = new RawPlayer(port);
        Kit.Run(0.1f);
        a.OpenLobby(2);
        watcher.OpenLobby(2);
        Kit.Run(0.1f);
        Assert.Equal(2, a.tables.Count(t => t.isDefault && t.password == string.Empty));
        int id = a.tables[0].tableId;

        a.Join(id, "Ann");
        b.Join(id, "Ben");
        Kit.Run(0.1f);
        Assert.True(a.joined.Single().isJoined && b.joined.Single().isJoined);
        Assert.Null(a.start);

        Kit.Until(() => a.start != null && b.start != null, 40f, "the default table's start");
        Assert.Equal(new[] { "Ann", "Ben" }, a.start.playerNames.OrderBy(n => n));
        Assert.NotEqual(a.start.playerId, b.start.playerId);
        Assert.DoesNotContain(server.openTables, t => t.id == id);
        Assert.Equal(2, server.openTables.Count);
        Assert.Contains(watcher.tables, t => t.isDefault && t.tableId != id && t.tableId != a.tables[1].tableId);
    }
}
