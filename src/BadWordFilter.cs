using System.Text.RegularExpressions;

/// <summary>
/// Masks rude words in names typed by players (nicknames, table names): each letter of a listed
/// word becomes '*'. Only whole words match, in any case, so "Dickens" or "Scunthorpe" stay as
/// they are; everything else in the text is unchanged.
/// </summary>
public class BadWordFilter
{
    static readonly string[] words = new string[]
    {
        "fuck", "fucker", "fucking", "motherfucker", "shit", "shithead", "bullshit", "bitch",
        "cunt", "asshole", "arsehole", "bastard", "dick", "dickhead", "cock", "pussy", "whore",
        "slut", "wanker", "twat", "prick", "piss", "bollocks"
    };

    readonly Regex regex;

    public BadWordFilter()
    {
        regex = new Regex(@"\b(" + string.Join("|", words) + @")\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    }

    public string Filter(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        return regex.Replace(text, m => new string('*', m.Length));
    }
}
