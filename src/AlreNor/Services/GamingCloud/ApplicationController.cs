using AlreNor.Libs.JSON;
using AlreNor.Template;
using Newtonsoft.Json;
using RSG;

namespace AlreNor.Services.GamingCloud
{
    /// <summary>
    /// The app this game is, as the server configures it.
    /// </summary>
    public class ApplicationModel
    {
        public JSONNode ModulesConfig;
    }

    /// <summary>
    /// The app's config, loaded from the server when the SDK starts.
    /// </summary>
    public static class ApplicationController
    {
        private static ApplicationModel _selected;

        public static IPromise<ApplicationModel> GetSelectedApplication()
        {
            return SDK.Init().Then(userId => _selected);
        }

        internal static IPromise<ApplicationModel> Load()
        {
            return DataLoader.Send("GET", "/application").Then(response =>
            {
                var config = response.Json["application"]["modules_config"];
                return _selected = new ApplicationModel {ModulesConfig = JSONNode.Parse(config.ToString(Formatting.None))};
            });
        }
    }
}
