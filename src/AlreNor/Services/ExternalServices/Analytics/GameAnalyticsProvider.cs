/*
 * Sends analytics as GameAnalytics design events, with the key as the event name. Init initializes
 * the SDK only when it is not yet initialized, and IsReady follows its Initialized flag.
 */
using System.Collections.Generic;
using GameAnalyticsSDK;

namespace AlreNor.Services.ExternalServices.Analytics
{
    public class GameAnalyticsProvider : IAnalyticsProvider
    {
        public bool IsReady => GameAnalytics.Initialized;

        public void Init()
        {
            if (!GameAnalytics.Initialized)
            {
                GameAnalytics.Initialize();
            }
        }

        public void SendEvent(string key, Dictionary<string, object> parameters)
        {
            GameAnalytics.NewDesignEvent(key, parameters);
        }
    }
}
