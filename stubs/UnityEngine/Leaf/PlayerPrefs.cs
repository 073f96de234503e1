// Stand-in for the Unity engine's PlayerPrefs (not Unity's code): int, float and string values by key, kept in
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

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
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

        public static void DeleteAll()
        {
            lock (Gate)
            {
                Values.Clear();
                Save();
            }
        }

        /// <summary>Writes the values to the file.</summary>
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

        /// <summary>The value kept under key when it has the asked type (as Unity, an int is not read as a float), else the default.</summary>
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
                var token = property.Value;
                switch (token.Type)
                {
                    case JTokenType.Integer:
                        values[property.Name] = token.Value<int>();
                        break;
                    case JTokenType.Float:
                        values[property.Name] = token.Value<float>();
                        break;
                    case JTokenType.String:
                        values[property.Name] = token.Value<string>();
                        break;
                }
            }
            return values;
        }
    }
}
