/*
 * Each key is stored in PlayerPrefs as JSON under the AlreNor.DataCache. prefix. Writes use
 * Json.NET's default settings, while reads use APIResponse.Settings.
 */
using AlreNor.Services.DevTools.Request;
using Newtonsoft.Json;
using UnityEngine;

namespace AlreNor.Services.DevTools.Cache
{
    /// <summary>
    /// Values kept on the device only (as JSON in PlayerPrefs), across restarts.
    /// </summary>
    public static class DataCache
    {
        private const string PrefsPrefix = "AlreNor.DataCache.";

        public static T GetValue<T>(string key, T defaultValue)
        {
            // If the prefixed key is missing, defaultValue is returned without any parsing.
            return PlayerPrefs.HasKey(PrefsPrefix + key)
                ? JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(PrefsPrefix + key), APIResponse.Settings)
                : defaultValue;
        }

        public static void CacheValue<T>(string key, T value)
        {
            PlayerPrefs.SetString(PrefsPrefix + key, JsonConvert.SerializeObject(value));
            // Each write is flushed to disk right away.
            PlayerPrefs.Save();
        }
    }
}
