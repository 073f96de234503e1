// Stand-in for the Unity engine's PlayerPrefs (not Unity's code): string values by key, kept in
// <persistentDataPath>/playerprefs.json (read on first use, written on every change), so they outlive a run.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly object Gate = new object();
        private static Dictionary<string, object> _values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);

        public static bool HasKey(string key)
        {
            lock (Gate)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (Gate)
            {
                if (Values.Remove(key))
                {
                    Save();
                }
            }
        }

        public static void Save()
        {
            lock (Gate)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
            }
        }

        /// <summary>For the host: forget the values read, so the next use reads the file of the current data folder.</summary>
        internal static void Reload()
        {
            lock (Gate)
            {
                _values = null;
            }
        }

        private static void Set(string key, object value)
        {
            lock (Gate)
            {
                Values[key] = value;
                Save();
            }
        }

        /// <summary>The value kept under key when it has the asked type, else the default.</summary>
        private static T Get<T>(string key, T defaultValue)
        {
            lock (Gate)
            {
                return Values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
            }
        }

        private static Dictionary<string, object> Values => _values ??= Load();

        private static Dictionary<string, object> Load()
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return values;
            }
            // Strings are kept as written (no reading of dates).
            var reader = new JsonTextReader(new StringReader(File.ReadAllText(FilePath))) { DateParseHandling = DateParseHandling.None };
            foreach (var property in JObject.Load(reader).Properties())
            {
                if (property.Value.Type == JTokenType.String)
                {
                    values[property.Name] = property.Value.Value<string>();
                }
            }
            return values;
        }
    }
}
