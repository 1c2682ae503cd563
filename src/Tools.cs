using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game's classes.
/// </summary>
public static class Tools
{
    /// <summary>
    /// A bool is kept as an int pref: 1 true, 0 false. A missing key reads as false.
    /// </summary>
    public static bool GetBoolPlayerPref(string key)
    {
        return PlayerPrefs.GetInt(key) != 0;
    }

    public static void SetBoolPlayerPref(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    /// <summary>
    /// A colour from 0-255 components, e.g. ConvertColor(0, 0, 0, 150) is black at about 60 %.
    /// </summary>
    public static Color ConvertColor(int r, int g, int b, int a = 255)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    public static string ReplaceKeyByCard(List<SpecialCard> specialCards, string rule)
    {
        return ReplaceKeyByCard(specialCards, rule, string.Empty);
    }

    /// <summary>
    /// The cards of the rule set that carry rule (or rule2, when not empty) as text for a
    /// description's "_card", e.g. "A, 8♠". Unchosen cards ("N…") are left out and each card is
    /// named once; the result is empty when no card carries the rules.
    /// </summary>
    public static string ReplaceKeyByCard(List<SpecialCard> specialCards, string rule, string rule2)
    {
        List<string> texts = new List<string>();
        if (specialCards == null)
        {
            return string.Empty;
        }

        foreach (SpecialCard specialCard in specialCards)
        {
            bool isRule = specialCard.rule == rule || (!string.IsNullOrEmpty(rule2) && specialCard.rule == rule2);
            if (!isRule)
            {
                continue;
            }

            string text = CardIndexToText(specialCard.card);
            if (text != string.Empty && !texts.Contains(text))
            {
                texts.Add(text);
            }
        }

        return string.Join(", ", texts);
    }

    /// <summary>
    /// A card index (rank + suit, "X" for any suit) as a player reads it, with the symbols of
    /// RuleSpecialCard's button: "TH" is "10♥", "QX" is "Q", "WR" is "red ★", "WX" is "★". An
    /// unchosen card ("N…"), null or empty gives an empty text.
    /// </summary>
    public static string CardIndexToText(string cardIndex)
    {
        if (string.IsNullOrEmpty(cardIndex))
        {
            return string.Empty;
        }

        string rank = cardIndex.Substring(0, 1);
        string suit = cardIndex.Length > 1 ? cardIndex.Substring(1, 1) : "X";

        if (rank == "N")
        {
            return string.Empty;
        }

        if (rank == "W")
        {
            if (suit == "R")
            {
                return "red ★";
            }
            if (suit == "B")
            {
                return "black ★";
            }
            return "★";
        }

        string text = rank == "T" ? "10" : rank;

        if (suit == "S")
        {
            text += "♠";
        }
        else if (suit == "C")
        {
            text += "♣";
        }
        else if (suit == "D")
        {
            text += "♦";
        }
        else if (suit == "H")
        {
            text += "♥";
        }

        return text;
    }
}
