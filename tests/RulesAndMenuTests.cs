/*
 * UI tests driven by clicks from the main menu. A rule edited in settings is saved under its game
 * type and seats that many players in the next game. Picking a game type stores it and loads its
 * default rules, and online play insists on a non-empty name before the lobby. Escape steps back
 * through panels. activePanels[0] is taken as the panel on top.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesEditorTests
{
    [Fact]
    public void ChangedRuleIsSavedForItsGameTypeAndUsedByTheNextGame()
    {
        GameManager gm = Kit.Menu(gameType: 1);
        Kit.Click(gm.mainMenuPanel.btnSettings);
        Kit.Click(gm.settingsPanel.btnMainRules);
        Dropdown players = gm.settingsPanel.GetComponentsInChildren<RuleDropdown>(true)
            .First(r => r.rule == Key.nPlayers).GetComponentInChildren<Dropdown>();
        // The dropdown index is the player count minus 2, so setting it to 2 below selects 4
        // players.
        Assert.Equal(DefaultRules.Get(1).nPlayers - 2, players.value);

        players.value = 2;
        Kit.Click(gm.settingsPanel.btnOk);

        Assert.Equal(4, JsonUtility.FromJson<RuleSet>(PlayerPrefs.GetString("RuleSet1")).nPlayers);
        Kit.Click(gm.mainMenuPanel.btnPlay);
        Kit.Run(1f);
        // Only seated hands have a player, so this counts the players in the started game.
        Assert.Equal(4, gm.hands.Count(h => h.player != null));
    }
}

public class GameTypeTests
{
    [Fact]
    public void ChoosingAGameTypeLoadsItsRules()
    {
        GameManager gm = Kit.Menu(gameType: 1);
        Kit.Click(gm.mainMenuPanel.btnGameType);
        Kit.Click(gm.gameTypePanel.btnGameTypes[3]);

        Assert.Equal(3, PlayerPrefs.GetInt(Key.gameType));
        Assert.Equal(3, gm.ruleControl.ruleSet.gameType);
        Assert.Equal(DefaultRules.Get(3).rounds, gm.ruleControl.ruleSet.rounds);
        Assert.True(gm.ruleControl.ruleNRounds.activeSelf);
        Assert.False(gm.ruleControl.ruleFinalScoreToWin.activeSelf);
        Assert.Same(gm.mainMenuPanel, gm.activePanels[0]);
    }
}

public class PlayerNameTests
{
    [Fact]
    public void OnlinePlayAsksForANameWhileItIsTheDefault()
    {
        GameManager gm = Kit.Menu();
        Kit.Click(gm.mainMenuPanel.btnOnline);

        Assert.Same(gm.playerNamePanel, gm.activePanels[0]);
        Assert.NotEqual(string.Empty, gm.playerNamePanel.msg.text);
        // An empty name is refused, and the name panel stays on top.
        gm.playerNamePanel.inputField.text = string.Empty;
        Kit.Click(gm.playerNamePanel.btnOK);
        Assert.Same(gm.playerNamePanel, gm.activePanels[0]);

        gm.playerNamePanel.inputField.text = "Alice";
        Kit.Click(gm.playerNamePanel.btnOK);
        Assert.Equal("Alice", PlayerPrefs.GetString(Key.playerName));
        Assert.Same(gm.lobbyPanel, gm.activePanels[0]);
    }
}

public class BackKeyTests
{
    static void Escape()
    {
        // One 0.02 s frame after the simulated key lets the game's per-frame input handling act on
        // it before the test asserts.
        Input.SimulateKeyDown(KeyCode.Escape);
        EngineLoop.Frame(0.02f);
    }

    [Fact]
    public void BackClosesTheTopPanelConfirmsLeavingTheBoardAndQuitsFromTheMenu()
    {
        GameManager gm = Kit.Menu();
        Kit.Click(gm.mainMenuPanel.btnSettings);
        Escape();
        Assert.Same(gm.mainMenuPanel, gm.activePanels[0]);

        Kit.Click(gm.mainMenuPanel.btnPlay);
        Kit.Run(0.5f);
        Escape();
        Assert.True(gm.exitConfirmationPanel.activeSelf);
        Escape();
        Assert.False(gm.exitConfirmationPanel.activeSelf);
        Assert.Same(gm.gameBoardPanel, gm.activePanels[0]);

        // Back at the main menu, Escape requests an application quit instead of closing a panel.
        gm.OpenMainMenu();
        Assert.False(EngineLoop.QuitRequested);
        Escape();
        Assert.True(EngineLoop.QuitRequested);
    }
}
