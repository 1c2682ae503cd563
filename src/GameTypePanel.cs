using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chooses one of the four game types (Key.gameType); each type keeps its own rule set. Scene:
/// PanelControl convention; btnGameTypes[i] is the button of game type i (labels gameTypeV0..3,
/// title gt_title, static). Opened from the main menu and on the first run.
/// </summary>
public class GameTypePanel : PanelControl
{
    [Header("Links")]
    public Button[] btnGameTypes;

    /// <summary>
    /// RuleControl.GetRuleSet calls this on every load, so the listeners are added only once.
    /// </summary>
    public override void Initialize()
    {
        if (isInitialized)
            return;
        base.Initialize();
        for (int i = 0; i < btnGameTypes.Length; i++)
        {
            int gameType = i;
            btnGameTypes[i].onClick.AddListener(() => OnGameTypeClick(gameType));
        }
    }

    void OnGameTypeClick(int gameType)
    {
        PlayerPrefs.SetInt(Key.gameType, gameType);
        gm.ruleControl.LoadRuleSet();
        Close();
    }
}
