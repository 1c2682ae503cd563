// Part of the Unity engine stand-in: PlayerPrefs, kept in <data folder>/playerprefs.json and written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each key holds one value: an int, a float or a string.
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string filePath;

        internal static void Load(string path)
        {
            values.Clear();
            filePath = path;
            if (!File.Exists(path))
                return;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    JsonElement root = doc.RootElement;
                    if (root.TryGetProperty("ints", out JsonElement ints))
                        foreach (JsonProperty p in ints.EnumerateObject())
                            values[p.Name] = p.Value.GetInt32();
                    if (root.TryGetProperty("floats", out JsonElement floats))
                        foreach (JsonProperty p in floats.EnumerateObject())
                            values[p.Name] = p.Value.GetSingle();
                    if (root.TryGetProperty("strings", out JsonElement strings))
                        foreach (JsonProperty p in strings.EnumerateObject())
                            values[p.Name] = p.Value.GetString() ?? "";
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        /// <summary>
        /// Every SetInt and SetString here rewrites the whole file through a temporary file; Unity
        /// keeps changes in memory and writes them to disk on PlayerPrefs.Save or when the
        /// application quits.
        /// </summary>
        static void Write()
        {
            if (filePath == null)
                return;
            MemoryStream stream = new MemoryStream();
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                w.WriteStartObject("ints");
                foreach (KeyValuePair<string, object> kv in values)
                    if (kv.Value is int i)
                        w.WriteNumber(kv.Key, i);
                w.WriteEndObject();
                w.WriteStartObject("floats");
                foreach (KeyValuePair<string, object> kv in values)
                    if (kv.Value is float f)
                        w.WriteNumber(kv.Key, f);
                w.WriteEndObject();
                w.WriteStartObject("strings");
                foreach (KeyValuePair<string, object> kv in values)
                    if (kv.Value is string s)
                        w.WriteString(kv.Key, s);
                w.WriteEndObject();
                w.WriteEndObject();
            }
            string dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            string tmp = filePath + ".tmp";
            File.WriteAllBytes(tmp, stream.ToArray());
            File.Move(tmp, filePath, true);
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Write();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value ?? "";
            Write();
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }
    }
}
