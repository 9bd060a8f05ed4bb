// Stands in for Stan's Assets iOS Native iCloud key-value store (SA.iOS.Foundation).
// Plain local replacement: the "iCloud" store is a JSON file of its own, "icloud_kvs.json" under
// Application.persistentDataPath, written on every Set. Values are kept as text and read back through
// ISN_NSKeyValueObject. An engine reset drops only the in-memory copy; the file stays.
using System.Collections.Generic;
using System.Globalization;
using PluginStandIns;

namespace SA.iOS.Foundation
{
    public static class ISN_NSUbiquitousKeyValueStore
    {
        private static readonly LocalTable table = new LocalTable("icloud_kvs.json");

        private static Dictionary<string, string> Values => table.Values;

        private static void Set(string key, string text)
        {
            Values[key] = text;
            Synchronize();
        }

        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void SetBool(string key, bool value) => Set(key, value ? "true" : "false");
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        /// <summary>The stored value; for a missing key an object whose values are "", false and 0.</summary>
        public static ISN_NSKeyValueObject KeyValueStoreObjectForKey(string key)
            => new ISN_NSKeyValueObject(Values.TryGetValue(key, out string text) ? text : "");

        /// <summary>Writes the store to its file.</summary>
        private static void Synchronize() { table.Write(); }
    }

    /// <summary>One value of the store, read as the kind the caller asks for.</summary>
    public class ISN_NSKeyValueObject
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public ISN_NSKeyValueObject(string value)
        {
            StringValue = value ?? "";
        }

        public string StringValue { get; }
        public bool BoolValue => StringValue == "true";
        public int IntValue => int.TryParse(StringValue, NumberStyles.Integer, Inv, out int v) ? v : 0;
    }
}
