// Stand-in for the Unity engine (a host): player preferences kept in a file under the data folder; only the members the project calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unity keeps preferences in a store that depends on the platform, such as the registry on
    /// Windows; here they live in a tab-separated text file under PlayerLoop.DataPath. Each line
    /// holds a kind letter, then the key and the value escaped as URI data, and nothing reaches the
    /// file until Save runs.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_LoadedFrom;
        static readonly object s_Lock = new object();

        static string FilePath => Path.Combine(PlayerLoop.DataPath, "playerprefs.txt");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null && s_LoadedFrom == FilePath) return s_Values;
                s_LoadedFrom = FilePath;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(s_LoadedFrom))
                    foreach (var line in File.ReadAllLines(s_LoadedFrom, Encoding.UTF8))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), val = Uri.UnescapeDataString(p[2]);
                        switch (p[0])
                        {
                            case "i": s_Values[key] = int.Parse(val, CultureInfo.InvariantCulture); break;
                            case "f": s_Values[key] = float.Parse(val, CultureInfo.InvariantCulture); break;
                            default: s_Values[key] = val; break;
                        }
                    }
                return s_Values;
            }
        }

        static void Set(string key, object value) { lock (s_Lock) Values[key] = value; }
        static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }

        public static void Save()
        {
            lock (s_Lock)
            {
                var sb = new StringBuilder();
                foreach (var kv in Values)
                {
                    string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(val)).Append('\n');
                }
                Directory.CreateDirectory(PlayerLoop.DataPath);
                File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
            }
        }

        internal static void Reset() { lock (s_Lock) { s_Values = null; s_LoadedFrom = null; } }
    }
}
