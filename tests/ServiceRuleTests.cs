/*
 * Checks rules of the ad, consent, event, sequence, save and daily-reward services through the
 * example's scenes. AdsCenter.Instance is reached through Ads, and EndGame turns the end-game
 * interstitial promise into a value by running frames until it resolves. Restart keeps the data
 * folder, so a games count, a consent answer or edited server config carries into the next run.
 * Delays and timeouts are tightened first through MoPubManager and AdsCenter statics, which
 * Dispose sets back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Services.ExternalServices.Ads;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Consent = MoPubBase.Consent.Status;

namespace Tests
{
    public class ServiceRuleTests : ServiceTest
    {
        private static AdsCenter Ads => AdsCenter.Instance;

        /// <summary>
        /// Returns whether the end-game interstitial was shown; null means the promise never
        /// resolved, and Until fails after 1200 frames.
        /// </summary>
        private static bool? EndGame()
        {
            bool? shown = null;
            Ads.DisplayEndGameInterstitial().Then(s => shown = s);
            Until(() => shown != null);
            return shown;
        }

        [Fact]
        public void InterstitialPacingFollowsGamesCountMinDelayAndMaxDelay()
        {
            MoPubManager.LoadSeconds = 0.1f;
            Start("AdsTest");
            Do("frames 1");
            // The first two games show nothing.
            Assert.False(EndGame());
            Assert.False(EndGame());
            Restart("AdsTest", paced: false); // the games count is kept: the third game plays one
            Until(() => Screen.Contains("Accept [button"));
            Do("click Accept");
            // After consent the interstitial can load, and the test waits until it is ready.
            Until(() => Ads.IsInterstitialReady);
            Do("seconds 2");
            Assert.True(EndGame());

            // With one game between ads and a 2 s minimum delay, an ad is not due right after one
            // was shown but is due 2.1 s later. Raising the games count to 3 blocks it again until
            // the 4 s maximum delay passes, about 4.1 s after the last one.
            Ads.SetNbOfGamesBetweenInterstitial(1);
            Ads.SetMinDelayBetweenInterstitial(2);
            Assert.False(Ads.ShouldPlayInterstitial());
            Do("seconds 2.1");
            Assert.True(Ads.ShouldPlayInterstitial());
            Ads.SetNbOfGamesBetweenInterstitial(3);
            Ads.SetMaxDelayBetweenInterstitial(4);
            Assert.False(Ads.ShouldPlayInterstitial());
            Do("seconds 2");
            Assert.True(Ads.ShouldPlayInterstitial());
        }

        [Fact]
        public void AdsTimeOutBehindTheLoadingScreenAndAreNotShownLate()
        {
            (MoPubManager.LoadSeconds, AdsCenter.TimeOutSecond) = (3f, 1);
            Start("AdsTest");
            // Baselines, since the recorded events outlive earlier tests.
            var (noFill, rewarded, inters) = (Count("ADS_NO_FILL", "Rewarded"), Count("ADS_PRINT", "Rewarded"), Count("ADS_PRINT", "Interstitial"));
            Do("frames 1", "click Buttons/Rewarded");
            Assert.Contains("LoadingScreen(Clone)", Screen);
            // The rewarded display must time out within 120 frames, remove the loading screen and
            // count as one ADS_NO_FILL.
            Until(() => Log.Contains("TimeoutException"), 120);
            Assert.DoesNotContain("LoadingScreen(Clone)", Screen);
            Assert.Equal(noFill + 1, Count("ADS_NO_FILL", "Rewarded"));

            Exception error = null;
            Ads.DisplayInterstitial().Catch(e => error = e);
            Assert.Contains("LoadingScreen(Clone)", Screen);
            // The interstitial display fails the same way and rejects its promise with a
            // TimeoutException.
            Until(() => error != null, 70);
            Assert.IsType<TimeoutException>(error);
            Assert.DoesNotContain("LoadingScreen(Clone)", Screen);
            // Once both ads finish loading later, neither is shown late: the ADS_PRINT counts stay
            // at their baselines.
            Until(() => Ads.IsInterstitialReady && Ads.IsRewardedReady);
            Do("frames 10");
            Assert.Equal((rewarded, inters), (Count("ADS_PRINT", "Rewarded"), Count("ADS_PRINT", "Interstitial")));
        }

        [Fact]
        public void FailedLoadsRetryWithDoublingDelaysUntilOneSucceeds()
        {
            (MoPubManager.LoadSeconds, MoPubManager.NoFill) = (0.1f, true);
            Start("AdsTest");
            Do("frames 1");
            var before = Count("ADS_REQUEST", "Interstitial");
            // Advances the given seconds and returns the interstitial requests made since the
            // baseline.
            int At(float seconds)
            {
                Do("seconds " + seconds);
                return Count("ADS_REQUEST", "Interstitial") - before;
            }
            Ads.LoadInterstitial(); // at once (0.3 s: the SDK starts), then 1, 2, 4 s after each failure
            // The checks fall 0.9, 2.5, 5.5 and 9.0 s after the first call.
            Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { At(0.9f), At(1.6f), At(3f), At(3.5f) });
            Ads.LoadInterstitial(); // a caller's load starts again from 1 s
            // The checks fall 0.5 and 1.7 s after the second call.
            Assert.Equal(new[] { 5, 6 }, new[] { At(0.5f), At(1.2f) });
            MoPubManager.NoFill = false;
            // Once loads fill, the seventh request succeeds and no more follow, so the count stays
            // at 7 ten seconds later.
            Assert.Equal(new[] { 7, 7 }, new[] { At(2.5f), At(10f) });
            Assert.True(Ads.IsInterstitialReady);
        }

        [Fact]
        public void ConsentPopupCloseThenRejectIsKeptForTheNextRun()
        {
            MoPubManager.LoadSeconds = 0.1f;
            Start("AdsTest");
            Until(() => Screen.Contains("Close [button"));
            var (changes, requests) = (Count("GDPR_STATUS_CHANGED"), Count("ADS_REQUEST"));
            Do("click Buttons/Consent", "frames 1"); // the pending popup is the one the button waits for
            // Exactly one Close button is on screen, so only one popup is open.
            Assert.Single(Screen.Split('\n'), l => l.EndsWith("Close [button, clickable]"));
            // Closing without choosing logs a "No status defined" error, keeps the status Unknown,
            // and sends no change event and no ad request.
            Do("click GDPRPopup(Clone)/Close", "seconds 1.5");
            Assert.Contains("Error : System.Exception: No status defined.", Log);
            Assert.DoesNotContain("GDPRPopup", Screen);
            Assert.Equal(Consent.Unknown, MoPubAndroid.CurrentConsentStatus);
            Assert.Equal((changes, requests), (Count("GDPR_STATUS_CHANGED"), Count("ADS_REQUEST")));

            // Rejecting logs DONE : False, sets Denied, raises one change event and leads to two
            // ad requests.
            Do("click Buttons/Consent", "click Reject", "seconds 1.5");
            Assert.Contains("DONE : False", Log);
            Assert.Equal(Consent.Denied, MoPubAndroid.CurrentConsentStatus);
            Assert.Equal((changes + 1, requests + 2), (Count("GDPR_STATUS_CHANGED"), Count("ADS_REQUEST")));
            // The rejection is kept for the next run, so no popup appears and both ads load; Ads
            // may be null until the new singleton is built.
            Restart("AdsTest", paced: false);
            Until(() => Ads?.IsInterstitialReady == true && Ads.IsRewardedReady);
            Assert.DoesNotContain("GDPRPopup", Screen);
        }

        [Fact]
        public void ConsentWithoutCustomPopupUsesTheProviderDialog()
        {
            MoPubManager.LoadSeconds = 0.1f;
            Start("Game");
            // Without a custom popup the Game scene shows the provider's dialog, and the log
            // records custom as false.
            Until(() => MoPubManager.ConsentDialogShown);
            Assert.Contains("GDPR_POPUP_SHOW {\"custom\":false}", Log);
            var requests = Count("ADS_REQUEST");
            // Answering yes sets Consented and leads to two ad requests.
            Do("consent yes", "frames 10");
            Assert.Equal(Consent.Consented, MoPubAndroid.CurrentConsentStatus);
            Assert.Equal(requests + 2, Count("ADS_REQUEST"));
        }

        [Fact]
        public void SubscriptionsEndWithTheirObjectAndNoValueIsKept()
        {
            Start("Intro");
            var (key, got) = (Guid.NewGuid().ToString(), new List<string>());
            var lasting = new GameObject("Lasting");
            UnityEngine.Object.DontDestroyOnLoad(lasting);
            var center = EventListenerCenter.Default;
            // The in-scene object is destroyed when the scene changes, while the lasting one
            // survives through DontDestroyOnLoad.
            center.SubscribeUntilDestroy<int>(key, new GameObject("InScene"), v => got.Add("scene " + v));
            center.SubscribeUntilDestroy<int>(key, lasting, v => got.Add("lasting " + v));
            center.Trigger(key, 1);
            // A string payload reaches neither int subscriber.
            center.Trigger(key, "not an int");
            Do("click Next", "frames 1");
            // After the scene change, only the lasting subscriber gets 2.
            center.Trigger(key, 2);
            center.SubscribeUntilDestroy<int>(key, lasting, v => got.Add("late " + v)); // nothing is kept
            // SetValueAndForceNotify delivers 3 to both of the lasting object's subscriptions.
            center.SetValueAndForceNotify(key, 3);
            // Destroying the object ends both its subscriptions once the frame runs, so 4 reaches
            // nobody.
            UnityEngine.Object.Destroy(lasting);
            Do("frames 1");
            center.SetValueAndForceNotify(key, 4);
            Assert.Equal(new[] { "scene 1", "lasting 1", "lasting 2", "lasting 3", "late 3" }, got);
        }

        [Fact]
        public void SequenceDelaysRunInGameOrRealTime()
        {
            Start("Intro");
            var done = new List<string>();
            Sequence.Create().AddAction(() => done.Add("now")).AddDelay(1).AddAction(() => done.Add("game")).Run();
            Sequence.Create().AddRealTimeDelay(1).AddAction(() => done.Add("real")).Run();
            // A sequence stopped at once never runs its action.
            Sequence.Run(() => done.Add("stopped"), 0.5f).StopNow();
            Assert.Equal(new[] { "now" }, done);
            // At half time scale, 1.1 s gives only 0.55 s of game time, so only the real-time
            // delay has finished; after another second, game time is about 1.05 s and the game
            // delay finishes too.
            Time.timeScale = 0.5f;
            Do("seconds 1.1");
            Assert.Equal(new[] { "now", "real" }, done);
            Do("seconds 1");
            Assert.Equal(new[] { "now", "real", "game" }, done);
        }

        [Fact]
        public void DataSaveDefaultsAndTypesOutliveARun()
        {
            Start("Intro", paced: true);
            Assert.False(DataSave.Exist("none"));
            // A missing key gives 0 for int, the given default of 7, and null for string.
            Assert.Equal((0, 7, null), (DataSave.Get<int>("none"), DataSave.Get("none", 7), DataSave.Get<string>("none")));
            var when = new DateTime(2024, 2, 29, 23, 59, 58, DateTimeKind.Utc);
            var map = new Dictionary<string, int> { { "speed", 3 } };
            (string, object)[] values = { ("i", 12), ("f", 0.25f), ("b", true), ("s", "é\"x"), ("d", when), ("m", map), ("l", new List<int> { 1, 2 }) };
            foreach (var (key, value) in values)
            {
                DataSave.Set(key, value);
            }
            // A stored null counts as existing, and Get returns null rather than the default "x".
            DataSave.Set<string>("null", null);
            Assert.True(DataSave.Exist("null"));
            Assert.Null(DataSave.Get("null", "x"));
            // Restart begins a new run, so the values below are read back from saved data.
            Restart("Intro");
            Assert.Equal((12, 0.25f, true, "é\"x"), (DataSave.Get<int>("i"), DataSave.Get<float>("f"), DataSave.Get<bool>("b"), DataSave.Get<string>("s")));
            // The leap-day DateTime comes back equal and keeps its Utc kind.
            Assert.Equal((when, DateTimeKind.Utc), (DataSave.Get<DateTime>("d"), DataSave.Get<DateTime>("d").Kind));
            Assert.Equal(map, DataSave.Get<Dictionary<string, int>>("m"));
            Assert.Equal(new[] { 1, 2 }, DataSave.Get<List<int>>("l"));
        }

        [Fact]
        public void MissedDaysOfferTheConfiguredCurrenciesAndResetRestartsTheStreak()
        {
            Start("DailyReward", paced: true);
            Until(() => Screen.Contains("ClaimAllPopup/ClaimAll [button"));
            // The server file is edited before Restart so the next run reads the new restore
            // prices: coins off, soft currency and IAP on.
            var data = JObject.Parse(File.ReadAllText(ServerFile));
            var prices = data["application"]["modules_config"]["daily_reward"]["restore_price"];
            (prices["coins"]["active"], prices["soft_currency"]["active"], prices["iap"]["active"]) = (false, true, true);
            File.WriteAllText(ServerFile, data.ToString());
            // After three days away, day 3 carries the missed-day color and day 4 has no claim
            // button.
            Restart("DailyReward", dayOffset: 3);
            Until(() => Screen.Contains("ResetOrRestore/Restore [button"));
            Assert.Contains("Day 3 (image #B33939FF)", Screen);
            Assert.DoesNotContain("Day 4/Claim", Screen);
            Do("click ResetOrRestore/Restore");
            Until(() => Screen.Contains("RestorePopup/SoftCurrency [button"));
            Assert.DoesNotContain("RestorePopup/Coins", Screen);
            Do("click RestorePopup/IAP", "seconds 1"); // no store purchase here: refused, the popup stays open
            Assert.Contains("RestorePopup/SoftCurrency [button", Screen);
            Assert.Contains("Day 3 (image #B33939FF)", Screen);
            // Cancelling either the restore or the reset leaves the choice on screen.
            Do("click CancelRestore", "click ResetOrRestore/Reset", "click CancelReset");
            Assert.Contains("ResetOrRestore/Reset [button", Screen);
            // Confirming the reset restarts the streak: day 1 can be claimed and the missed-day
            // color is gone.
            Do("click ResetOrRestore/Reset", "click ConfirmReset");
            Until(() => !Screen.Contains("ResetOrRestore"));
            Assert.Contains("Day 1/Claim (image #20BF6BFF)", Screen);
            Assert.DoesNotContain("B33939", Screen);
        }
    }
}
