// Stands in for the Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.ObscuredTypes).
// Plain local replacement: an in-memory key-value table that Save() writes, unencrypted, to
// "obscuredprefs.json" under Application.persistentDataPath. Each value keeps its kind through a tag
// ("i:5", "s:text", ...); a getter of another kind sees the default. An engine reset or a new data path
// drops what is in memory, so unsaved changes are lost, as on a device restart.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PluginStandIns;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private static readonly LocalTable table = new LocalTable("obscuredprefs.json");

        private static Dictionary<string, string> Values => table.Values;

        private static void Set(string key, char kind, string text) { Values[key] = kind + ":" + text; }

        private static bool TryGet(string key, char kind, out string text)
        {
            text = null;
            if (!Values.TryGetValue(key, out string stored) || stored.Length < 2 || stored[0] != kind || stored[1] != ':') return false;
            text = stored.Substring(2);
            return true;
        }

        public static string GetString(string key, string defaultValue = "") => TryGet(key, 's', out string t) ? t : defaultValue;
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => TryGet(key, 'i', out string t) ? int.Parse(t, Inv) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(Inv));
        public static bool GetBool(string key, bool defaultValue = false) => TryGet(key, 'b', out string t) ? t == "1" : defaultValue;
        public static void SetBool(string key, bool value) => Set(key, 'b', value ? "1" : "0");

        /// <summary>Empties the table and removes its file at once.</summary>
        public static void DeleteAll()
        {
            Values.Clear();
            if (File.Exists(table.FilePath)) File.Delete(table.FilePath);
        }

        /// <summary>Writes the whole table to its file.</summary>
        public static void Save() { table.Write(); }
    }
}
