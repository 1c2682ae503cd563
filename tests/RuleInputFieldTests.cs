/*
 * Opens the main rules of game type 2 in the settings panel and types values into rule input
 * fields found by their rule key. After each edit it checks that the field text, the live rule set
 * and the JSON saved for that game type agree. Score and round count are raised to 1, cost A is
 * raised to 0, and non-numeric text becomes 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A refused value is corrected in the field and in the rule set and its save.</summary>
public class RuleInputFieldTests
{
    static InputField Field(string key)
    {
        // Without the includeInactive flag only active rows are searched, which is why the rounds
        // row and the scoring panel are activated before their fields are looked up.
        RuleInputField row = System.Array.Find(GameManager.instance.settingsPanel.GetComponentsInChildren<RuleInputField>(), r => r.rule == key);
        return row.GetComponentInChildren<InputField>();
    }

    static RuleSet Saved()
    {
        // The key is "RuleSet" followed by the stored game type, so with game type 2 this reads
        // "RuleSet2".
        return JsonUtility.FromJson<RuleSet>(PlayerPrefs.GetString("RuleSet" + PlayerPrefs.GetInt(Key.gameType)));
    }

    [Fact]
    public void RefusedValuesAreCorrectedInTheFieldAndTheRuleSet()
    {
        GameManager gm = Kit.Client();
        PlayerPrefs.SetInt(Key.gameType, 2);
        gm.ruleControl.LoadRuleSet();
        gm.settingsPanel.Open();
        gm.settingsPanel.OnButtonMainRulesClick();
        RuleSet rules = gm.ruleControl.ruleSet;

        InputField score = Field(Key.finalScore);
        Assert.Equal("101", score.text);
        score.text = "0";
        Assert.Equal("1", score.text);
        Assert.Equal(1, rules.score);
        Assert.Equal(1, Saved().score);
        score.text = "150";
        Assert.Equal(150, Saved().score);
        score.text = "abc";
        // Text that is not a number gives 1, not the 150 stored just before.
        Assert.Equal("1", score.text);
        Assert.Equal(1, rules.score);
        score.text = "";
        Assert.Equal(1, rules.score);

        gm.ruleControl.ruleNRounds.SetActive(true);
        InputField rounds = Field(Key.nRounds);
        rounds.text = "-3";
        Assert.Equal("1", rounds.text);
        Assert.Equal(1, Saved().rounds);

        gm.settingsPanel.pnlScoringRules.SetActive(true);
        InputField costA = Field(Key.costA);
        costA.text = "-5";
        Assert.Equal("0", costA.text);
        Assert.Equal(0, Saved().costA);
        costA.text = "0";
        Assert.Equal("0", costA.text);
        Assert.Equal(0, rules.costA);
    }
}
