using AlreNor.Services.DevTools.Request;
using AlreNor.Services.GamingCloud;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;

namespace AlreNor.Services.CustomUserData
{
    /// <summary>
    /// The player's saved values, of any type (as JSON), kept on the device in PlayerPrefs and copied
    /// to the game's server by Push, back by Pull. ClearCache forgets the device's copy.
    /// </summary>
    public static class DataSave
    {
        private const string PrefsKey = "AlreNor.DataSave";

        private static string _json;
        private static JObject _data;

        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind
        });

        public static bool Exist(string key)
        {
            return Load().ContainsKey(key);
        }

        public static T Get<T>(string key)
        {
            return Get(key, default(T));
        }

        public static T Get<T>(string key, T defaultValue)
        {
            JToken value;
            return Load().TryGetValue(key, out value) ? value.ToObject<T>(Serializer) : defaultValue;
        }

        public static void Set<T>(string key, T value)
        {
            var data = Load();
            data[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);
            Store(data);
        }

        public static void ClearCache()
        {
            PlayerPrefs.DeleteKey(PrefsKey);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Sends the values saved at the time of the call.
        /// </summary>
        public static IPromise<APIResponse> Push()
        {
            var body = new JObject {{"data", Load().DeepClone()}};
            return DataLoader.Call("POST", "/user/data/push", body.ToString(Formatting.None));
        }

        /// <summary>
        /// Brings the values last pushed back into the device's values.
        /// </summary>
        public static IPromise<APIResponse> Pull()
        {
            return DataLoader.Call("POST", "/user/data/pull").Then(response =>
            {
                var data = Load();
                foreach (var pulled in (JObject)response.Json["data"])
                {
                    data[pulled.Key] = pulled.Value;
                }
                Store(data);
                return response;
            });
        }

        /// <summary>
        /// The saved values, parsed again only when PlayerPrefs holds other text than last time.
        /// </summary>
        private static JObject Load()
        {
            var json = PlayerPrefs.GetString(PrefsKey, "{}");
            if (json != _json)
            {
                _data = JsonConvert.DeserializeObject<JObject>(json, APIResponse.Settings);
                _json = json;
            }
            return _data;
        }

        private static void Store(JObject data)
        {
            _json = data.ToString(Formatting.None);
            _data = data;
            PlayerPrefs.SetString(PrefsKey, _json);
            PlayerPrefs.Save();
        }
    }
}
