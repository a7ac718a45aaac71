// Stand-in for Unity's UnityEngine.PlayerPrefs: string / int / float values kept in memory, read from
// <persistentDataPath>/PlayerPrefs.json on first use and written there by Save() (and at quit, as Unity
// does), so a second launch continues the same save.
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

        // Each entry is stored as [key, type letter (s, i, f), value text].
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
                            s_Values[e[0]] = e[1] == "i" ? int.Parse(e[2], CultureInfo.InvariantCulture)
                                : e[1] == "f" ? float.Parse(e[2], CultureInfo.InvariantCulture) : (object)e[2];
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

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            List<string[]> entries = new List<string[]>();
            foreach (KeyValuePair<string, object> e in Values)
            {
                string type = e.Value is int ? "i" : e.Value is float ? "f" : "s";
                entries.Add(new[] { e.Key, type, Convert.ToString(e.Value, CultureInfo.InvariantCulture) });
            }
            string path = FilePath;
            File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(entries));
            File.Move(path + ".tmp", path, true);
        }
    }
}
