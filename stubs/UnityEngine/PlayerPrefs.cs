// Stand-in for UnityEngine's PlayerPrefs: a key/value store kept in a JSON file (headless engine for this project).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string s_FilePath = "playerprefs.json";
        static Dictionary<string, string> s_Data;

        // Host side (not Unity): the file the store lives in; read again on the next access.
        public static string FilePath { get { return s_FilePath; } set { s_FilePath = value; s_Data = null; } }

        static Dictionary<string, string> Data
        {
            get
            {
                if (s_Data == null)
                    s_Data = File.Exists(s_FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(s_FilePath)) : new Dictionary<string, string>();
                return s_Data;
            }
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static string GetString(string key) { string v; return Data.TryGetValue(key, out v) ? v : ""; }
        public static void SetString(string key, string value) { Data[key] = value; Save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        public static void Save() { File.WriteAllText(s_FilePath, JsonSerializer.Serialize(Data)); }
    }
}
