using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's texts, read by Load() from a strings file in StreamingAssets. The file holds one
/// "key=value" a line; blank lines and lines starting with '#' are skipped; the value runs from
/// the first '=' to the end of the line, "\n" in it is a line break and "\\" a backslash; a value
/// inside double quotes keeps its quotes' content exactly (for a trailing space).
/// </summary>
public class LocalizationManager
{
    public const string FILE_NAME = "localization_en.txt";

    Dictionary<string, string> texts = new Dictionary<string, string>();

    public bool isLoaded;

    public void Load()
    {
        texts.Clear();
        isLoaded = false;

        string path = Path.Combine(Application.streamingAssetsPath, FILE_NAME);
        if (!File.Exists(path))
        {
            Debug.LogWarning("Localization file not found: " + path);
            return;
        }

        foreach (string rawLine in File.ReadAllLines(path, Encoding.UTF8))
        {
            string line = rawLine.TrimEnd('\r');
            if (line.Trim() == string.Empty || line.TrimStart().StartsWith("#"))
            {
                continue;
            }

            int n = line.IndexOf('=');
            if (n <= 0)
            {
                continue;
            }

            string key = line.Substring(0, n).Trim();
            string value = line.Substring(n + 1);
            if (value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\""))
            {
                value = value.Substring(1, value.Length - 2);
            }

            texts[key] = Unescape(value);
        }

        isLoaded = true;
    }

    /// <summary>
    /// The text for key, or the key itself when the file has none.
    /// </summary>
    public string GetLocalizedValue(string key)
    {
        if (key == null)
        {
            return string.Empty;
        }

        string value;
        if (texts.TryGetValue(key, out value))
        {
            return value;
        }

        return key;
    }

    static string Unescape(string s)
    {
        if (s.IndexOf('\\') < 0)
        {
            return s;
        }

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '\\' && i + 1 < s.Length)
            {
                char c = s[i + 1];
                if (c == 'n')
                {
                    sb.Append('\n');
                    i++;
                    continue;
                }
                if (c == '\\')
                {
                    sb.Append('\\');
                    i++;
                    continue;
                }
            }
            sb.Append(s[i]);
        }

        return sb.ToString();
    }
}
