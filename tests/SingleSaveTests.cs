/*
 * Saves a single game as turns start and reloads it with ContinueSingle in a new scene on the same
 * data. The saved piles are compared as concatenated card indices in the order play pile, discard
 * pile, then each player, and the queue and last winner are saved as player indices. Games saved
 * at the end of a round, whether drawn or in a fixed-rounds game, load into that state and then go
 * on to the next round or end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A single game saves its piles as card strings and seats as indices, and loads them back.</summary>
public class SingleSaveTests
{
    static string Cards(List<Card> cards)
    {
        // Indices are joined with no separator; the discard check below divides this length by 2,
        // so each index is taken as two characters.
        return string.Concat(cards.ConvertAll(c => c.index));
    }

    static string[] Piles(GameEngine e)
    {
        List<string> piles = new List<string> { Cards(e.playPile.cards), Cards(e.discardPile.cards) };
        foreach (Player p in e.players)
            piles.Add(Cards(p.cards));
        return piles.ToArray();
    }

    static SingleTable Play(GameManager gm)
    {
        gm.PlayNewSingle();
        SingleTable table = gm.GetComponent<SingleTable>();
        Kit.Until(() => table.isPlayerTurn, 60f, "the human's turn");
        return table;
    }

    [Fact]
    public void SavedPilesAndTurnLoadBackTheSame()
    {
        // The human passes until a bot is to move: a save is made as each turn starts.
        string data = Kit.NewData();
        GameManager gm = Kit.Client(data);
        gm.PlayNewSingle();
        SingleTable table = gm.GetComponent<SingleTable>();
        Kit.Until(() =>
        {
            if (table.isPlayerTurn)
                table.PressButtonPlay();
            // The human presses play at each of its turns until the queue reaches a hand other
            // than the human's.
            return table.queue != null && table.queue != table.hands[0];
        }, 60f, "a bot's turn");
        GameEngine e = table.gameEngine;
        string[] piles = Piles(e);
        Assert.Equal(piles[0], PlayerPrefs.GetString("savePlayPile"));
        Assert.Equal(piles[1], PlayerPrefs.GetString("saveDiscardPile"));
        for (int i = 0; i < e.players.Count; i++)
            Assert.Equal(piles[2 + i], PlayerPrefs.GetString("savePlayer" + i));
        // The bot to move is saved as player index 1.
        Assert.Equal(1, PlayerPrefs.GetInt("saveQueue"));
        int winner = e.players.IndexOf(e.lastGameWinner);
        Assert.Equal(winner, PlayerPrefs.GetInt("saveLastGameWinner"));

        gm = Kit.Client(data);
        gm.ContinueSingle();
        Kit.Run(0.5f);
        table = gm.GetComponent<SingleTable>();
        e = table.gameEngine;
        Assert.Equal(piles, Piles(e));
        Assert.Same(e.players[1], e.queue);
        // Engine player 1 is shown in hand slot 2, so seats and engine players are indexed
        // differently.
        Assert.Same(table.hands[2], table.queue);
        Assert.Equal(winner, e.players.IndexOf(e.lastGameWinner));
        // Each loaded discard card gets its own card control again.
        Assert.Equal(piles[1].Length / 2, table.discardPile.cardControls.Count);
    }

    [Fact]
    public void GameSavedAfterADrawnRoundLoads()
    {
        string data = Kit.NewData();
        GameManager gm = Kit.Client(data);
        PlayerPrefs.SetInt(Key.gameType, 2);
        SingleTable table = Play(gm);

        // A drawn round ends as GameTurn ends it when the passes run out: no winner.
        GameEngine e = table.gameEngine;
        e.lastGameWinner = null;
        e.StartCoroutine(e.EndOfRound(false));
        Kit.Run(3f);
        Assert.Equal(GameState.EndOfRound, table.gameState);
        // Ending the round made a save, as the isSave pref shows.
        Assert.True(Tools.GetBoolPlayerPref(Pref.isSave));

        gm = Kit.Client(data);
        gm.ContinueSingle();
        Kit.Run(3f);
        table = gm.GetComponent<SingleTable>();
        Assert.Equal(GameState.EndOfRound, table.gameState);
        // Loaded at the end of a round, the game waits for the human to go on.
        Assert.True(table.isPlayerTurn);
    }

    [Fact]
    public void FixedRoundsGameLoadedBetweenRoundsEndsAfterItsLastRound()
    {
        string data = Kit.NewData();
        GameManager gm = Kit.Client(data);
        PlayerPrefs.SetInt(Key.gameType, 3);
        gm.ruleControl.LoadRuleSet();
        gm.ruleControl.ruleSet.rounds = 2;
        // Two rounds for game type 3 are stored before the game starts, so the new table plays
        // with them.
        gm.ruleControl.SaveRuleSet(false);
        SingleTable table = Play(gm);
        table.gameEngine.StartCoroutine(table.gameEngine.EndOfRound(false));
        Kit.Run(3f);
        Assert.Equal(GameState.EndOfRound, table.gameState);

        gm = Kit.Client(data);
        gm.ContinueSingle();
        Kit.Run(3f);
        table = gm.GetComponent<SingleTable>();
        // Pressing play starts the second round; ending that round then ends the game, since two
        // rounds were set.
        table.PressButtonPlay();
        Kit.Until(() => table.isPlayerTurn && table.gameState != GameState.EndOfRound, 60f, "the second round");
        table.gameEngine.StartCoroutine(table.gameEngine.EndOfRound(false));
        Kit.Run(3f);
        Assert.Equal(GameState.EndOfGame, table.gameState);
    }
}
