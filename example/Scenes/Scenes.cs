/*
 * Keeps the scene list in two places: Names holds the eight names in build order, and RegisterAll
 * pairs each name with its builder. Find looks names up only in Names, ignoring case, so adding a
 * scene means updating both.
 */
using System;
using System.Linq;
using UnityHost;

namespace Example
{
    /// <summary>The scenes of the build, in build order.</summary>
    public static class Scenes
    {
        public static readonly string[] Names =
        {
            "Game", Build.HubPortraitScene, Build.HubLandscapeScene, "DailyReward", "AdsTest", "DataCache", "Intro", "CrossPromoMediasPrefabScene"
        };

        public static void RegisterAll()
        {
            Host.RegisterScene("Game", GameScene.Build);
            // Both hub scene names use HubScene.Build and differ only in its landscape flag.
            Host.RegisterScene(Build.HubPortraitScene, () => HubScene.Build(false));
            Host.RegisterScene(Build.HubLandscapeScene, () => HubScene.Build(true));
            Host.RegisterScene("DailyReward", DailyRewardScene.Build);
            Host.RegisterScene("AdsTest", AdsTestScene.Build);
            Host.RegisterScene("DataCache", DataCacheScene.Build);
            Host.RegisterScene("Intro", IntroScene.Build);
            Host.RegisterScene("CrossPromoMediasPrefabScene", IntroScene.BuildCrossPromo);
        }

        /// <summary>The registered name matching name (any case), or null.</summary>
        public static string Find(string name) => Names.FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
    }
}
