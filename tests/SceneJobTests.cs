using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.ExternalServices.Analytics;
using AnalyticsStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>T2's helpers: a new run on the same data, the server's file, SDK records.</summary>
    public abstract class ServiceTest : SceneTest
    {
        /// <summary>
        /// Start keeps DataPath, so saved data and the server file carry into the new run.
        /// DayOffset is set after Start because Start disposes the old server and builds a new one,
        /// which would lose an offset set earlier.
        /// </summary>
        protected void Restart(string scene, int dayOffset = 0, bool paced = true)
        {
            Start(scene, paced);
            Server.DayOffset = dayOffset;
        }

        protected string ServerFile => Path.Combine(DataPath, "server.json");

        /// <summary>The server's one user (empty before the server first saves).</summary>
        protected JObject ServerUser => File.Exists(ServerFile) ? (JObject)((JProperty)JObject.Parse(File.ReadAllText(ServerFile))["users"].First).Value : new JObject();

        /// <summary>Events of that name (and ad type) an SDK stand-in got, GameAnalytics by default.</summary>
        protected static int Count(string name, string type = null, IEnumerable<RecordedEvent> sdk = null) =>
            (sdk ?? GameAnalyticsSDK.GameAnalytics.Recorded).Count(e => e.Name == name && (type == null || Equals(e.Parameters["type"], type)));
    }

    public class SceneJobTests : ServiceTest
    {
        [Fact] // job 12
        public void HubSwitchesPagesListsAppsAndClosesBackToGame()
        {
            // Paced runs are used here, and each step is awaited with Until rather than a fixed
            // number of frames.
            Start("Hub", paced: true);
            Until(() => Screen.Contains("Welcome to the hub"));
            // The Apps tab image color is compared as a raw RGBA value before and after the tab is
            // selected.
            Assert.Contains("Tabs/Apps (image #808080FF)", Screen);
            Do("click Canvas/Tabs/Apps");
            Assert.DoesNotContain("Welcome to the hub", Screen);
            Assert.Contains("Tabs/Apps (image #FFFFFFFF)", Screen);
            Assert.Contains("Apps/Loader: \"Loading...\"", Screen);
            // The app list loads after the Loading text appears, so the test waits for one entry
            // before checking that the loader text is gone.
            Until(() => Screen.Contains("AppList/Kart Drift/Name: \"Kart Drift\""));
            Assert.DoesNotContain("Loading...", Screen);
            Do("click Canvas/Tabs/Home", "click OpenSettings");
            Assert.Contains("Pages/Settings/Text", Screen);
            Do("click Canvas/Close");
            Assert.Contains("Welcome to the hub", Screen);
            Do("click OpenSettings", "click Canvas/Tabs/Home"); // left by a tab: the next Close closes the hub
            Do("click Canvas/Close", "frames 2");
            Assert.Contains("Canvas/StartMenu/Start [button", Screen);
        }

        [Fact] // job 13
        public void DailyRewardsClaimAllThenRestoreMissedDaysAndClaimARow()
        {
            Start("DailyReward", paced: true);
            // A first run offers Claim All, and only day 1 has a row.
            Until(() => Screen.Contains("ClaimAllPopup/ClaimAll [button"));
            Assert.Contains("Day 1/Claim (image #20BF6BFF)", Screen);
            Assert.DoesNotContain("Day 2/Name", Screen);
            Assert.DoesNotContain("Day 2/Claim", Screen);
            Do("click ClaimAll");
            Until(() => !Screen.Contains("ClaimAllPopup"));
            Assert.Contains("Day 1/Claim (image #808080FF)", Screen);

            // After two days away, day 2 carries a different image color, and day 3 has no claim
            // button until the missed day is dealt with.
            Restart("DailyReward", dayOffset: 2);
            Until(() => Screen.Contains("ResetOrRestore/Restore [button"));
            Assert.Contains("Rewards/Day 2 (image #B33939FF)", Screen);
            Assert.DoesNotContain("Day 3/Claim", Screen);
            Do("click ResetOrRestore/Restore");
            Until(() => Screen.Contains("RestorePopup/Coins [button"));
            Assert.Contains("RestorePopup/PremiumCurrency [button", Screen);
            // With the default server config, restore offers coins and premium currency but not
            // soft currency.
            Assert.DoesNotContain("RestorePopup/SoftCurrency", Screen);
            Do("click RestorePopup/Coins");
            Until(() => !Screen.Contains("ResetOrRestore"));
            // Restoring with coins makes days 2 and 3 show the same claim color as day 1 had.
            Assert.Contains("Day 2/Claim (image #20BF6BFF)", Screen);
            Assert.Contains("Day 3/Claim (image #20BF6BFF)", Screen);
            Do("click Day 2/Claim");
            Until(() => Screen.Contains("Day 2/Claim (image #808080FF)"));
            // Clicking an already claimed day again must not log a can't-be-claimed error.
            Do("click Day 2/Claim", "seconds 1");
            Assert.DoesNotContain("can't be claimed", Log);
            // The server stores the claimed days as zero-based indexes, here days 1 and 2.
            Assert.Equal(new[] { 0, 1 }, ServerUser["daily_reward"]["claimed"].Values<int>());
        }

        [Fact] // job 14
        public void AdsTestShowsConsentLampsRewardedInterstitialAndBanner()
        {
            // A 0.3 s ad load keeps the waits short.
            MoPubManager.LoadSeconds = 0.3f;
            Start("AdsTest", paced: true);
            Until(() => Screen.Contains("GDPRPopup(Clone)/Accept [button"));
            Assert.Contains("Canvas/LoadingScreen(Clone)/Text", Screen); // shown from the start
            // The thirty frames let the first loads settle before the privacy link is opened.
            Do("frames 30", "click Privacy");
            Assert.Contains("RewardedLamp (image #FF0000FF)", Screen);
            Assert.Contains("[Device] OpenURL https://studio.example/#/privacy", Log);
            Do("click Buttons/Rewarded");
            Assert.Contains("Canvas/LoadingScreen(Clone)/Text", Screen);
            Until(() => Log.Contains("Rewarded Done : {"));
            Assert.DoesNotContain("LoadingScreen", Screen);
            // The reward token is the JSON on the log line after "Rewarded Done : ", cut at the
            // line break.
            var token = JObject.Parse(Log.Split("Rewarded Done : ")[1].Split('\n')[0]);
            // The same token must end up as the first rewarded_videos entry in the server's user
            // record.
            Until(() => JToken.DeepEquals(ServerUser["rewarded_videos"]?[0]?["token"], token));
            Until(() => Screen.Contains("RewardedLamp (image #00FF00FF)")); // reloaded; no interstitial before consent
            Assert.Contains("InterstitialLamp (image #FF0000FF)", Screen);

            Do("click Accept");
            // Accepting consent lets the interstitial load and closes the popup.
            Until(() => Screen.Contains("InterstitialLamp (image #00FF00FF)") && !Screen.Contains("GDPRPopup"));
            Assert.Equal(MoPubBase.Consent.Status.Consented, MoPubAndroid.CurrentConsentStatus);
            Do("click Buttons/Interstitial");
            Until(() => Log.Contains("Inter Done : True"));
            // After the first banner click no banner is shown even half a second later; it shows
            // only after a second click.
            Do("click Buttons/Banner", "seconds 0.5");
            Assert.False(MoPubManager.IsBannerShown("BANNER_ID"));
            Do("click Buttons/Banner");
            Until(() => MoPubManager.IsBannerShown("BANNER_ID"));
        }

        [Fact] // job 15
        public void DataCacheKeepsValuesThenPushesClearsAndPulls()
        {
            Start("DataCache", paced: true);
            Until(() => Log.Contains("POST PULL TEST_KEY EXIST"));
            var at = 0;
            foreach (var line in new[] { "EXIST FROM CACHE →  but it's not", "TEST NULL →True", "PUSH → ok", "TEST_KEY EXIST → False",
                "PULL → ok", "POST PULL TEST_KEY EXIST → True", "POST PULL TEST_KEY DATA → MyClass" })
            {
                // Each search starts where the previous line was found, so the lines must appear
                // in this order; the assignment inside the assertion moves the start point
                // forward.
                Assert.True((at = Log.IndexOf(line, at, System.StringComparison.Ordinal)) >= 0, line + " missing or out of order\n" + Log);
            }
            // Data pushed under SHOULD_BE_HERE is present in the server's user data.
            Assert.Equal("SHOULD BE PRIVATE", (string)ServerUser["data"]["SHOULD_BE_HERE"]["test"]);
            Assert.Equal("Tessssst", DataSave.Get<JObject>("key_test3")["test"]);
        }

        [Fact] // job 16
        public void IntroNextLoadsTheCrossPromoScene()
        {
            Start("Intro");
            // One frame before and after the click lets the intro appear and the next scene load.
            Do("frames 1", "click Next", "frames 1");
            Assert.Contains("CrossPromoMediasPrefabScene loaded", Screen);
        }

        [Fact] // job 17
        public void AnalyticsEventsWaitForProvidersAndReachTheMask()
        {
            var unity = UnityEngine.Analytics.Analytics.Recorded;
            // Sent adds up the Unity Analytics, Facebook and GameAnalytics records, so one event
            // reaching all three adds 3.
            int Sent(string name) => Count(name, null, unity) + Count(name, null, Facebook.Unity.FB.Recorded) + Count(name);
            // The records are static and outlive earlier tests, so the counts are taken as
            // baselines first.
            var (opens, tenjin, iaps) = (Sent("HUB_OPEN"), Tenjin.Recorded.Count, Sent("IAP"));
            Start("Hub");
            // This transaction is sent with a Tenjin-only mask, before the hub has sent any event.
            AnalyticsCenter.SendTransaction("board", "EUR", 1, 0.99, "order-1", providersMask: AnalyticsCenter.PROVIDERS.TENJIN); // before any event
            Do("frames 5");
            // HUB_OPEN reached all three providers, while the Tenjin-only IAP reached none of
            // them.
            Assert.Equal((opens + 3, iaps), (Sent("HUB_OPEN"), Sent("IAP")));
            // Tenjin recorded the transaction and then the IAP, with the order id as its
            // transaction_id.
            Assert.Equal(new[] { "transaction", "IAP" }, Tenjin.Recorded.Skip(tenjin).Select(e => e.Name));
            Assert.Equal("order-1", Tenjin.Recorded[tenjin].Parameters["transaction_id"]);

            UnityEngine.Analytics.Analytics.enabled = false; // one provider not ready: every provider waits
            var pages = Sent("SHOW_PAGE");
            AnalyticsCenter.SendShowPage("Shop");
            Do("frames 10");
            Assert.Equal(pages, Sent("SHOW_PAGE"));
            UnityEngine.Analytics.Analytics.enabled = true;
            Do("frames 5");
            // Once Unity Analytics is enabled again, the queued SHOW_PAGE reaches all three
            // providers with its Page parameter.
            Assert.Equal(pages + 3, Sent("SHOW_PAGE"));
            Assert.Equal("Shop", unity.Last(e => e.Name == "SHOW_PAGE").Parameters["Page"]);

            AnalyticsCenter.SendTransaction("board", "EUR", 1, 0.99);
            Do("frames 5");
            // Without a mask, the IAP reaches the three providers and Tenjin gets two more
            // records, four since the baseline.
            Assert.Equal((iaps + 3, tenjin + 4), (Sent("IAP"), Tenjin.Recorded.Count));
        }
    }
}
