/*
 * Sends analytics as Unity Analytics custom events. Init switches collection on, and IsReady reads
 * that same enabled flag.
 */
using System.Collections.Generic;

namespace AlreNor.Services.ExternalServices.Analytics
{
    public class UnityAnalytics : IAnalyticsProvider
    {
        public bool IsReady => UnityEngine.Analytics.Analytics.enabled;

        public void Init()
        {
            UnityEngine.Analytics.Analytics.enabled = true;
        }

        public void SendEvent(string key, Dictionary<string, object> parameters)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(key, parameters);
        }
    }
}
