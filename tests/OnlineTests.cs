/*
 * Runs a master server scene and a GUI client in one engine loop on a free loopback port, with a
 * RawPlayer as the other participant speaking raw messages. Creator has the raw player create a
 * three-seat table and waits for its TableJoined; Listed opens the lobby from the client's menu
 * and finds that table. The client is then driven by buttons and Human.Move, while the raw player
 * passes whenever its last ChangeState gives it the turn. All waiting goes through Kit.Until, so
 * game time advances. LoseNext swaps one server handler for one message to test resending.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class OnlineTests
{
    /// <summary>The master server's handler for msgId drops the next message (lost on the way).</summary>
    static void LoseNext(short msgId, string handler)
    {
        // A delegate bound to MasterServer.instance is built for the private handler so it can be
        // registered again afterwards.
        NetworkMessageDelegate original = typeof(MasterServer).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
            .CreateDelegate<NetworkMessageDelegate>(MasterServer.instance);
        // The temporary handler ignores its message and registers the original again, so only the
        // next message of msgId is lost.
        NetworkServer.RegisterHandler(msgId, m => NetworkServer.RegisterHandler(msgId, original));
    }

    static ListedTableControl Listed(GameManager gm, RawPlayer creator)
    {
        Kit.Click(gm.mainMenuPanel.btnOnline);
        // Three tables means the two default ones plus the one just created.
        Kit.Until(() => gm.lobbyPanel.tables.Count == 3, 5f, "the lobby's tables");
        // Matching on the id from the creator's first TableJoined keeps the test independent of
        // list order.
        return gm.lobbyPanel.tables.First(t => t.tableId == creator.joined[0].tableId);
    }

    static RawPlayer Creator(int port, string password)
    {
        RawPlayer alice = new RawPlayer(port);
        RuleSet rules = DefaultRules.Get(2);
        rules.nPlayers = 3;
        // Gives the raw client's Connect game time before Create sends.
        Kit.Run(0.1f);
        alice.Create("Alice's table", password, rules, "Alice");
        Kit.Until(() => alice.joined.Count == 1, 5f, "the created table");
        return alice;
    }

    [Fact]
    public void PrivateTableIsJoinedWithItsPasswordAndACardPlayedIsSeenByBoth()
    {
        int port = Kit.FreePort();
        GameManager gm = Kit.Menu(gameType: 2, port: port, server: true);
        PlayerPrefs.SetString(Key.playerName, "Bob");
        RawPlayer alice = Creator(port, "pw");
        ListedTableControl listed = Listed(gm, alice);
        // The listing must not carry the password itself.
        Assert.DoesNotContain("pw", listed.password);
        // By default only the two default tables are shown and the private one stays hidden until
        // toggleShowPrivate is on.
        Assert.Equal(2, gm.lobbyPanel.tables.Count(t => t.isDefault && t.gameObject.activeSelf));
        Assert.False(listed.gameObject.activeSelf);
        gm.lobbyPanel.toggleShowPrivate.isOn = true;
        Assert.True(listed.gameObject.activeSelf);

        // The listing's first child is its button, which opens the join panel where the password
        // is typed.
        Kit.Click(listed.transform.GetChild(0).GetComponent<Button>());
        gm.joinTablePanel.input.text = "wrong";
        Kit.Click(gm.joinTablePanel.btnOk);
        // The wrong password is refused and the creator is not offered Start; the right one then
        // leads to EnableStartCustomGame.
        Kit.Until(() => gm.joinTablePanel.wrongPassword.activeSelf, 5f, "the password refused");
        Assert.False(alice.startEnabled);
        gm.joinTablePanel.input.text = "pw";
        Kit.Click(gm.joinTablePanel.btnOk);
        Kit.Until(() => alice.startEnabled, 5f, "Start offered to the creator");

        alice.client.Send(ClientMessage.StartCustomGameId, new ClientMessage.StartCustomGame { tableId = listed.tableId });
        Kit.Until(() => gm.Table() is ClientTable && alice.start != null, 5f, "the game's start");
        ClientTable table = (ClientTable)gm.Table();
        // The client's own player id, which Move messages use as the pile id of its hand.
        int bob = table.hands[0].player.id;
        Assert.Equal("Alice", table.hands[2].player.nickname);

        // The raw player passes on its turns and the client plays on its own, until the raw player
        // has seen a Move from the client's hand to the discard pile.
        Kit.Until(() =>
        {
            if (alice.MyTurn())
                alice.Pass();
            else
                Human.Move(gm);
            return alice.moves.Any(m => m.sourcePileId == bob && m.targetPileId == Const.DISCARD_PILE_ID);
        }, 120f, "a card played by Bob");
        ServerMessage.Move played = alice.moves.Last(m => m.sourcePileId == bob && m.targetPileId == Const.DISCARD_PILE_ID);
        // Gives the client time to apply that move before its piles are checked.
        Kit.Run(0.5f);
        Assert.Contains(table.discardPile.cardControls, c => c.card.id == played.cardId);
        Assert.DoesNotContain(table.hands[0].cardControls, c => c.card.id == played.cardId);

        // A turn or a leave lost on the way is sent again, well before the turn times out.
        Kit.Until(() =>
        {
            if (alice.MyTurn())
                alice.Pass();
            return table.isPlayerTurn && !alice.MyTurn() && table.gameState != GameState.EndOfRound;
        }, 60f, "Bob's turn");
        // The highest msgNo seen so far; a later Move from or to the client's hand within 1.5 s
        // shows the lost Turn was sent again.
        int moves = alice.moves.Max(m => m.msgNo);
        LoseNext(ClientMessage.TurnID, "OnTurn");
        Human.Move(gm);
        Kit.Run(1.5f);
        Assert.Contains(alice.moves, m => m.msgNo > moves && (m.sourcePileId == bob || m.targetPileId == bob));
        // The lost leave must still be confirmed within 3 s, which the client shows by setting its
        // client to null.
        LoseNext(ClientMessage.LeaveTableId, "OnLeaveTable");
        Kit.Click(gm.gameBoardPanel.btnMainMenu);
        Kit.Click(gm.gameBoardPanel.btnMainMenuConfirm);
        Kit.Until(() => ClientManager.instance.client == null, 3f, "the leave confirmed");
    }

    [Fact]
    public void APlayerWhoseTurnsTimeOutIsToldHeWasRemoved()
    {
        int port = Kit.FreePort();
        GameManager gm = Kit.Menu(gameType: 2, port: port, server: true);
        PlayerPrefs.SetString(Key.playerName, "Bob");
        RawPlayer alice = Creator(port, string.Empty);
        Kit.Click(Listed(gm, alice).transform.GetChild(0).GetComponent<Button>());
        Kit.Click(gm.joinTablePanel.btnOk);
        Kit.Until(() => alice.startEnabled, 5f, "Start offered to the creator");
        alice.client.Send(ClientMessage.StartCustomGameId, new ClientMessage.StartCustomGame { tableId = alice.joined[0].tableId });

        // Only the raw player ever acts here, so every turn of the client runs out until the
        // localized removal text appears, within 180 s of game time.
        string removed = gm.localizationManager.GetLocalizedValue("gbf_disconnectbytimeout");
        Kit.Until(() =>
        {
            if (alice.MyTurn())
                alice.Pass();
            return gm.msgEndGame.gameObject.activeSelf && gm.msgEndGame.text.text == removed;
        }, 180f, "the removal shown");
    }

    [Fact]
    public void LobbyOpensWhereTheDecimalSeparatorIsAComma()
    {
        int port = Kit.FreePort();
        GameManager gm = Kit.Menu(gameType: 2, port: port, server: true);
        PlayerPrefs.SetString(Key.playerName, "Bob");
        // The culture is process-wide, so it is restored in finally before any later test runs.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // fr-FR writes decimals with a comma; the lobby must still list its two default tables.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            Kit.Click(gm.mainMenuPanel.btnOnline);
            Kit.Until(() => gm.lobbyPanel.tables.Count == 2, 5f, "the lobby's tables");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}

/// <summary>
/// Drives the master server alone with three raw players: two join a default table and the third
/// only watches the lobby.
/// </summary>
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
        // The lobby opens with two default tables, both with an empty password.
        Assert.Equal(2, a.tables.Count(t => t.isDefault && t.password == string.Empty));
        int id = a.tables[0].tableId;

        a.Join(id, "Ann");
        b.Join(id, "Ben");
        Kit.Run(0.1f);
        // Both joins are confirmed, but StartGame has not come yet; it is awaited below for up to
        // 40 s of game time.
        Assert.True(a.joined.Single().isJoined && b.joined.Single().isJoined);
        Assert.Null(a.start);

        Kit.Until(() => a.start != null && b.start != null, 40f, "the default table's start");
        // StartGame carries both nicknames and gives the two players different ids.
        Assert.Equal(new[] { "Ann", "Ben" }, a.start.playerNames.OrderBy(n => n));
        Assert.NotEqual(a.start.playerId, b.start.playerId);
        // The started table leaves openTables, a new default one takes its place so the count
        // stays 2, and the watcher is sent a default table with a new id.
        Assert.DoesNotContain(server.openTables, t => t.id == id);
        Assert.Equal(2, server.openTables.Count);
        Assert.Contains(watcher.tables, t => t.isDefault && t.tableId != id && t.tableId != a.tables[1].tableId);
    }
}
