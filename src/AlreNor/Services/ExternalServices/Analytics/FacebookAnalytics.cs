/*
 * Sends analytics through the Facebook SDK. Init starts the SDK only if it is not yet initialized,
 * and IsReady follows its initialized flag.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace AlreNor.Services.ExternalServices.Analytics
{
    public class FacebookAnalytics : IAnalyticsProvider
    {
        public bool IsReady => FB.IsInitialized;

        public void Init()
        {
            if (!FB.IsInitialized)
            {
                FB.Init();
            }
        }

        public void SendEvent(string key, Dictionary<string, object> parameters)
        {
            FB.LogAppEvent(key, parameters);
        }
    }
}
