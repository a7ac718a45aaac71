// Stand-in for Unity's UnityEngine.PlayerPrefs: string and int values kept in memory, read from
// <persistentDataPath>/PlayerPrefs.json on first use and written there by Save() (the engine also saves
// at quit), so a second launch continues the same save. A missing key reads as "" or 0.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        // Each entry is stored as [key, type letter (s or i), value text].
        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string[] e in JsonSerializer.Deserialize<List<string[]>>(File.ReadAllText(FilePath)))
                        {
                            s_Values[e[0]] = e[1] == "i" ? int.Parse(e[2], CultureInfo.InvariantCulture) : (object)e[2];
                        }
                    }
                }
                return s_Values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static string GetString(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : "";
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static int GetInt(string key)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            List<string[]> entries = new List<string[]>();
            foreach (KeyValuePair<string, object> e in Values)
            {
                entries.Add(new[] { e.Key, e.Value is int ? "i" : "s", Convert.ToString(e.Value, CultureInfo.InvariantCulture) });
            }
            string path = FilePath;
            File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(entries));
            File.Move(path + ".tmp", path, true);
        }
    }
}
