using System.Collections.Generic;
using AlreNor.Services.GamingCloud;
using Newtonsoft.Json;
using RSG;

namespace AlreNor.Services.MetaGame.HubApps
{
    /// <summary>
    /// One of the studio's apps. FeatureImage is set on the app that cross-promotion features.
    /// </summary>
    public class AppModel
    {
        [JsonProperty("name")]
        public string Name;

        [JsonProperty("icon")]
        public string Icon;

        [JsonProperty("feature_image")]
        public string FeatureImage;
    }

    /// <summary>
    /// The studio's other apps, as the server lists them.
    /// </summary>
    public static class GlobalAppManager
    {
        public static IPromise<List<AppModel>> GetOtherApps()
        {
            return DataLoader.Send("GET", "/applications/others").Then(response => response.Json["apps"].ToObject<List<AppModel>>());
        }
    }
}
