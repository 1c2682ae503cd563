/*
 * Checks what a first client start from Kit leaves behind: the open panels and the defaults it
 * writes to PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class ClientStartTests
{
    [Fact]
    public void FirstRunShowsMainMenuStoresDefaultsAndOpensGameType()
    {
        GameManager gm = Kit.Client();

        Assert.Contains(gm.mainMenuPanel, gm.activePanels);
        Assert.True(gm.gameTypePanel.panel.activeSelf);
        Assert.True(PlayerPrefs.HasKey(Key.gameType));
        // The rule set is stored under RuleSet followed by the game type, so type 1 gives
        // RuleSet1.
        Assert.True(PlayerPrefs.HasKey("RuleSet" + PlayerPrefs.GetInt(Key.gameType)));
        Assert.Equal("Player", PlayerPrefs.GetString(Key.playerName));
    }
}
