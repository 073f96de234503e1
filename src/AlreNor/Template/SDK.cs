using AlreNor.Services.GamingCloud;
using AlreNor.Services.MetaGame.DailyReward;
using Newtonsoft.Json.Linq;
using RSG;
using UnityEngine;

namespace AlreNor.Template
{
    /// <summary>
    /// Starts the session with the game's server (the device keeps the user id the server gave it),
    /// then loads the app's config and the daily rewards. Callers share one start per server and data
    /// folder; a failed start lets the next call try again.
    /// </summary>
    public static class SDK
    {
        private const string UserIdKey = "AlreNor.UserId";

        private static IPromise<string> _init;
        private static string _initFor;

        /// <summary>
        /// The user the server knows this device as, once a session has started.
        /// </summary>
        public static string UserId { get; private set; }

        /// <summary>
        /// Resolves with the user id.
        /// </summary>
        public static IPromise<string> Init()
        {
            var initFor = ServerSettings.BaseUrl + "|" + Application.persistentDataPath;
            if (_init != null && _initFor == initFor)
            {
                return _init;
            }
            UserId = null;
            var session = new JObject {{"user_id", PlayerPrefs.GetString(UserIdKey, "")}};
            var init = DataLoader.Send("POST", "/session/start", session.ToString())
                .Then(response =>
                {
                    UserId = (string)response.Json["user_id"];
                    PlayerPrefs.SetString(UserIdKey, UserId);
                    PlayerPrefs.Save();
                    return ApplicationController.Load();
                })
                .Then(application => DailyRewardController.Load())
                .Then(products => UserId);
            _init = init;
            _initFor = initFor;
            init.Catch(error =>
            {
                if (_init == init)
                {
                    _init = null;
                }
            });
            return init;
        }
    }
}
