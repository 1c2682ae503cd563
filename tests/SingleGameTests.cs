/*
 * Plays single games against bots through the menu and board buttons. A round is played to its
 * end, and a game saved on the human's turn is continued in a fresh scene with identical hands,
 * piles and scores. A restart leaves one table whose play button draws once, and a won game
 * appears in the statistics for its player count.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SingleGameTests
{
    static GameManager StartSingle(string data = null)
    {
        GameManager gm = Kit.Menu(data);
        Kit.Click(gm.mainMenuPanel.btnPlay);
        // The wait also ends when the suit selector is shown, even if the table does not report
        // the human's turn.
        Kit.Until(() => gm.Table() != null && gm.Table().isPlayerTurn || gm.suitSelector.gameObject.activeInHierarchy, 60f, "the human's turn");
        return gm;
    }

    static Sprite Shown(CardControl card)
    {
        // The card's first child image carries either the face or the back sprite, which tells
        // whether the card is shown face up.
        return card.transform.GetChild(0).GetComponent<Image>().overrideSprite;
    }

    [Fact]
    public void SingleGameIsPlayedThroughClicksToTheEndOfARound()
    {
        GameManager gm = StartSingle();
        Table table = gm.Table();

        Assert.Contains(gm.gameBoardPanel, gm.activePanels);
        Assert.All(gm.hands[0].cardControls, c => Assert.Equal(c.faceSprite, Shown(c)));
        Hand bot = gm.hands.First(h => h != gm.hands[0] && h.player != null);
        Assert.All(bot.cardControls, c => Assert.Equal(c.backSprite, Shown(c)));

        int before = gm.hands[0].cardControls.Count;
        Human.Move(gm);
        Kit.Run(1f);
        // Any change in the human's card count shows the move took effect.
        Assert.NotEqual(before, gm.hands[0].cardControls.Count);

        Human.PlayUntil(gm, GameState.EndOfRound);
        Kit.Run(0.5f);
        // The round ended with some seated player out of cards, and a score bubble is shown.
        Assert.Contains(gm.hands, h => h.player != null && h.player.cards.Count == 0);
        Assert.Contains(gm.hands, h => h.player != null && h.bubbleScore.activeSelf);
    }
}

public class SavedGameTests
{
    [Fact]
    public void SavedGameContinuesInANewScene()
    {
        string data = Kit.NewData();
        GameManager gm = Kit.Menu(data);
        Kit.Click(gm.mainMenuPanel.btnPlay);
        Kit.Until(() => gm.Table() != null && gm.Table().isPlayerTurn, 60f, "the human's turn");
        Kit.Click(gm.gameBoardPanel.buttonPlay);
        Kit.Until(() => gm.Table().isPlayerTurn, 60f, "the human's next turn");
        SingleTable table = (SingleTable)gm.Table();
        // Hands and discard are captured as comma-joined card indices and the stock as a count, so
        // the reloaded scene can be compared one to one.
        string[] hands = gm.hands.Select(h => string.Join(",", h.cardControls.Select(c => c.card.index))).ToArray();
        string discard = string.Join(",", table.discardPile.cardControls.Select(c => c.card.index));
        int stock = table.playPile.cardControls.Count;
        string[] scores = gm.hands.Select(h => h.player == null ? "" : h.player.nickname + h.player.score).ToArray();

        // Same data, new scene: only the saved state carries over, and the Continue button appears
        // because a save exists.
        gm = Kit.Client(data);
        Assert.True(gm.mainMenuPanel.btnContinue.gameObject.activeInHierarchy);
        Kit.Click(gm.mainMenuPanel.btnContinue);
        Kit.Until(() => gm.Table() != null && gm.Table().isPlayerTurn, 10f, "the restored turn");

        table = (SingleTable)gm.Table();
        Assert.Equal(hands, gm.hands.Select(h => string.Join(",", h.cardControls.Select(c => c.card.index))).ToArray());
        Assert.Equal(discard, string.Join(",", table.discardPile.cardControls.Select(c => c.card.index)));
        Assert.Equal(stock, table.playPile.cardControls.Count);
        Assert.Equal(scores, gm.hands.Select(h => h.player == null ? "" : h.player.nickname + h.player.score).ToArray());
        Assert.Same(gm.hands[0], table.queue);
    }
}

public class RestartTests
{
    [Fact]
    public void RestartStartsANewGameWhosePlayButtonActsOnce()
    {
        GameManager gm = Kit.Menu();
        Kit.Click(gm.mainMenuPanel.btnPlay);
        Kit.Run(3f);
        Kit.Click(gm.gameBoardPanel.btnRestart);
        Kit.Click(gm.gameBoardPanel.btnRestartConfirm);
        Kit.Run(0.1f);
        Kit.Until(() => gm.Table().isPlayerTurn, 60f, "the new game's turn");
        // The restart leaves exactly one Table component, and one press of play then draws exactly
        // one card from the stock.
        Assert.Single(gm.GetComponents<Table>());

        int stock = gm.Table().playPile.cardControls.Count;
        Kit.Click(gm.gameBoardPanel.buttonPlay);
        Kit.Run(0.05f);
        Assert.Equal(stock - 1, gm.Table().playPile.cardControls.Count);
    }
}

public class StatisticsTests
{
    [Fact]
    public void StatisticsPanelShowsTheWonSingleGameForItsNumberOfPlayers()
    {
        GameManager gm = Kit.Menu();
        Kit.Click(gm.mainMenuPanel.btnPlay);
        Kit.Until(() => gm.Table() != null, 60f, "the table");
        int nPlayers = gm.Table().ruleSet.nPlayers;
        gm.msgEndGame.ShowWin(true, gm.Table(), nPlayers);
        Kit.Run(3f);
        Kit.Click(gm.msgEndGame.btnMainMenu);
        Kit.Run(0.1f);

        Kit.Click(gm.mainMenuPanel.panel.GetComponentsInChildren<Button>().First(b => b.name == "BtnStatistics"));
        string[] lines = gm.statistics.text.text.Split('\n');
        Assert.Equal(6, lines.Length);
        for (int i = 0; i < lines.Length; i++)
            Assert.Equal((i < 3 ? "Single, " : "Online, ") + (i % 3 + 2) + " players: "
                + (i == nPlayers - 2 ? "1 game, 1 won" : "0 games, 0 won"), lines[i]);
    }
}
