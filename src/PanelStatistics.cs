using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The statistics panel the main menu opens. Each time it opens it shows, a line per mode and
/// number of players, the games played and won that MessageEndGame.SaveStatistics records under
/// stat{Single|Multi}{Games|Wins}{nPlayers}. Scene: PanelControl convention, `text` inside `panel`.
/// </summary>
public class PanelStatistics : PanelControl
{
    [Header("Links")]
    public Text text;

    public override void Activate()
    {
        base.Activate();
        LocalizationManager localization = gm.localizationManager;
        List<string> lines = new List<string>();
        foreach (string mode in new[] { "Single", "Multi" })
        {
            for (int nPlayers = 2; nPlayers <= 4; nPlayers++)
            {
                int games = PlayerPrefs.GetInt("stat" + mode + "Games" + nPlayers);
                int wins = PlayerPrefs.GetInt("stat" + mode + "Wins" + nPlayers);
                lines.Add(string.Format(localization.GetLocalizedValue("sp_line"),
                    localization.GetLocalizedValue("sp_" + mode.ToLower()), nPlayers, games,
                    localization.GetLocalizedValue(games == 1 ? "sp_game" : "sp_games"), wins));
            }
        }
        text.text = string.Join("\n", lines);
    }
}
