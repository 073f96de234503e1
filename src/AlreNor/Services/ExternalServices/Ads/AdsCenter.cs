/*
 * Singleton that stands between game code and one ad provider. It decides when an interstitial may
 * play, loads and shows interstitial, rewarded and banner ads, and runs the consent popup. Every
 * provider call first waits on WaitUntilIntialized, which polls until the SDK reports ready. When
 * no ad is ready, a display call shows an optional loading screen and races a fresh load against a
 * real-time timeout, settling its promise from whichever finishes first. A shown ad goes through
 * MarkVideoAdsShown, which resets the cached games counter and the last-ad time that
 * ShouldPlayInterstitial reads. Init must run once before Instance is used.
 */
using AlreNor.Services.DevTools;
using AlreNor.Services.DevTools.Cache;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.GamingCloud;
using AlreNor.Services.Security;
using AlreNor.Tools.Class;
using AlreNor.Tools.Extensions;
using AlreNor.Tools.Unity;
using RSG;
using System;
using System.Collections;
using UnityEngine;

namespace AlreNor.Services.ExternalServices.Ads
{
    public class AdsCenter
    {

        public static AdsCenter Instance { get; private set; }
        /// <summary>
        /// True once Init has created the instance; it says nothing about whether the provider SDK
        /// has finished starting, which _isProviderInitialized tracks.
        /// </summary>
        public static bool IsInitialized
        {
            get { return Instance != null; }
        }

        /// <summary>
        /// A second call is ignored along with its arguments, so cadence changes after startup need
        /// the Set methods. With enableFirstAds the max-delay window counts as already elapsed at
        /// startup: the last-ad time starts at -30 with the default max, so at time 1 the gap is 31
        /// s.
        /// </summary>
        public static void Init(float minDelayBetweenInterstitial = 0f, float maxDelayBetweenInterstitial = 30f, int nbGamesBetweenInterstitial = 3, bool enableFirstAds = false, string appleId = null, string androidId = null)
        {
            Debug.LogError("AdsCenter Init");
            if (Instance != null)
            {
                Debug.LogError("AdsCenter Init AdsCenter.Instance != null");

                return;
            }
            Instance = new AdsCenter(minDelayBetweenInterstitial, maxDelayBetweenInterstitial, nbGamesBetweenInterstitial, enableFirstAds, appleId, androidId);
        }

        private float _minDelayBetweenInterstitial;
        private float _maxDelayBetweenInterstitial;
        private int _nbGamesBetweenInterstitial;

        /// <summary>
        /// Key under which the games-since-last-ad count is cached through DataCache; the
        /// constructor reads it back, so the count carries across sessions.
        /// </summary>
        private const string NbGamesCountKey = "MJNbGamesSinceLastInterstitial";
        private int _nbGamesCount;
        /// <summary>
        /// Time.unscaledTime of the last shown ad, in seconds, so changes to the time scale do not
        /// stretch or shrink the delays.
        /// </summary>
        private float _lastTimeInterstitial;

        public static string Notif_Rewarded_Started = "Notif_Rewarded_Started";
        public static string Notif_Rewarded_Loaded = "Notif_Rewarded_Loaded";
        public static string Notif_Rewarded_LoadFailed = "Notif_Rewarded_LoadFailed";
        public static string Notif_Rewarded_Clicked = "Notif_Rewarded_Clicked";
        public static string Notif_Rewarded_Error = "Notif_Rewarded_Error";
        public static string Notif_Rewarded_Reward = "Notif_Rewarded_Reward";
        public static string Notif_Rewarded_Closed = "Notif_Rewarded_Closed";
        public static string Notif_Rewarded_LeavingApp = "Notif_Rewarded_LeavingApp";

        public static string Notif_Interstitial_Started = "Notif_Interstitial_Started";
        public static string Notif_Interstitial_LoadFailed = "Notif_Interstitial_LoadFailed";
        public static string Notif_Interstitial_Loaded = "Notif_Interstitial_Loaded";
        public static string Notif_Interstitial_Clicked = "Notif_Interstitial_Clicked";
        public static string Notif_Interstitial_Closed = "Notif_Interstitial_Closed";

        private static GDPRPopup GDPRPopup;
        private static Transform GDPRCanvas;

        /// <summary>
        /// Prefab and parent are static and set through SetLoadingScreen; _activeLoadingScreen
        /// holds the single live instance, so a second display call reuses it.
        /// </summary>
        private static GameObject _loadingScreen;
        private static Transform _loadingScreenParent;
        private static GameObject _activeLoadingScreen;
        /// <summary>
        /// Seconds of real time a display call waits for a fresh load before rejecting with
        /// TimeoutException.
        /// </summary>
        public static int TimeOutSecond = 10;

        /// <summary>
        /// Each is created on the first load call with a callback that reloads with the flag set to
        /// true, so the backoff's own retries never reset it.
        /// </summary>
        private ExponentialBackOff _interLoadBackOff;
        private ExponentialBackOff _rewardedLoadBackOff;

        private IAdsProvider _provider;
        private bool _isProviderInitialized;
        /// <summary>
        /// Reads the cached games count and takes the provider singleton. Without a provider, every
        /// later wait rejects and the load methods throw.
        /// </summary>
        private AdsCenter(float minDelayBetweenInterstitial, float maxDelayBetweenInterstitial, int nbGamesBetweenInterstitial, bool enableFirstAds = false, string appleId = null, string androidId = null)
        {
            _minDelayBetweenInterstitial = minDelayBetweenInterstitial;
            _maxDelayBetweenInterstitial = maxDelayBetweenInterstitial;
            _lastTimeInterstitial = enableFirstAds ? -maxDelayBetweenInterstitial : 0;
            _nbGamesBetweenInterstitial = nbGamesBetweenInterstitial;

            _nbGamesCount = DataCache.GetValue(NbGamesCountKey, 0);

            _provider = MoPubProvider.Instance;
            if (_provider != null)
            {
                _provider.Init(appleId, androidId);
                // The popup work waits on WaitUntilIntialized, whose coroutine yields at least
                // once before resolving, so it runs after Init has stored Instance, which the
                // popup's buttons use.
                ShowGDPRPopUp();
            }
            else
            {
                Debug.LogError("DON'T FORGET TO DEFINE A GAME OBJECT WITH THE MoPubProvider COMPONENT");
            }

        }
        /// <summary>
        /// ShowGDPRPopUp uses this prefab and canvas only when both are set; otherwise it falls
        /// back to the provider's own popup.
        /// </summary>
        public static void SetCustomGDPR(GDPRPopup popUp,Transform canvasPopUp)
        {
            GDPRPopup = popUp;
            GDPRCanvas = canvasPopUp;
        }
        /// <summary>
        /// Leaving the prefab unset makes display calls give up at once when no ad is ready,
        /// instead of waiting for a load.
        /// </summary>
        public static void SetLoadingScreen(GameObject loadingScreen, Transform parentCanvas)
        {
            _loadingScreen = loadingScreen;
            _loadingScreenParent = parentCanvas;
        }

        /// <summary>
        /// Shows the loading screen set by SetLoadingScreen under its parent and keeps it, so
        /// DestroyLoadingScreen removes it; one already showing is kept, not shown twice. Without
        /// one set, nothing shows and null is returned.
        /// </summary>
        public GameObject ShowLoadingScreen()
        {
            Debug.LogError("ShowLoadingScreen");
            if (_loadingScreen != null && _activeLoadingScreen == null)
            {
                _activeLoadingScreen = GameObject.Instantiate(_loadingScreen, _loadingScreenParent);
            }
            return _activeLoadingScreen;
        }

        /// <summary>
        /// Does nothing when no loading screen is live; each display outcome in this class calls
        /// it.
        /// </summary>
        public void DestroyLoadingScreen()
        {
            if (_activeLoadingScreen != null)
            {
                GameObject.Destroy(_activeLoadingScreen);
            }
        }

        public void MarkVideoAdsShown(AD_TYPE type, AD_LOCATION location)
        {
            Debug.LogError("MarkVideoAdsShown");
            MarkVideoAdsShown(type, location.ToString());
        }
        /// <summary>
        /// Records the ad in analytics and restarts both interstitial limits: the games count drops
        /// to 0 and the delay is measured from now. Rewarded ads call this too, so they also push
        /// back the next interstitial.
        /// </summary>
        public void MarkVideoAdsShown(AD_TYPE type, string location = null)
        {
            Debug.LogError("MarkVideoAdsShown");
            AdsEvents.AdsShown(
                type: type,
                location: location);

            SetNbGamesCount(0);
            _lastTimeInterstitial = Time.unscaledTime;
        }

        public bool IsInterstitialReady { get { return _provider != null && _provider.IsInterstitialReady; } }
        public void SetMinDelayBetweenInterstitial(float newDelay)
        {
            _minDelayBetweenInterstitial = newDelay;
        }
        public void SetMaxDelayBetweenInterstitial(float newDelay)
        {
            _maxDelayBetweenInterstitial = newDelay;
        }
        public void SetNbOfGamesBetweenInterstitial(int count)
        {
            _nbGamesBetweenInterstitial = count;
        }

        /// <summary>
        /// The min delay is a hard floor. Past it, an ad is due when the max delay has passed or
        /// when the game that just ended, counted by the + 1, reaches the threshold. With min 0,
        /// max 30 and threshold 3, ten seconds after the last ad a count of 2 gives 2 + 1 &gt;= 3,
        /// so true; a count of 0 stays false until 30 s pass. A due ad with nothing loaded is
        /// reported as a no-fill but still returns true.
        /// </summary>
        public bool ShouldPlayInterstitial()
        {
            if (_provider == null)
            {
                return false;
            }

            if (Time.unscaledTime - _lastTimeInterstitial < _minDelayBetweenInterstitial)
            {
                return false;
            }

            bool shouldPlay = Time.unscaledTime - _lastTimeInterstitial > _maxDelayBetweenInterstitial || _nbGamesCount + 1 >= _nbGamesBetweenInterstitial;
            if (shouldPlay && !_provider.IsInterstitialReady)
            {
                AdsEvents.NoFillInterstitialAds();
            }
            return shouldPlay;
        }

        /// <summary>
        /// The check runs before the finished game is counted. The count is then always incremented
        /// and cached, and MarkVideoAdsShown sets it back to 0 if the ad is shown. Resolves false
        /// when no ad is due.
        /// </summary>
        public IPromise<bool> DisplayEndGameInterstitial()
        {
            bool shouldShowAds = ShouldPlayInterstitial();

            SetNbGamesCount(_nbGamesCount + 1);

            if (shouldShowAds)
            {
                return DisplayInterstitial(AD_LOCATION.END_GAMES);
            }

            return Promise<bool>.Resolved(false);
        }

        /// <summary>
        /// Public entry point: starts a fresh load and resets any backoff left from earlier
        /// failures.
        /// </summary>
        public IPromise<bool> LoadInterstitial()
        {
            return LoadInterstitial(false);
        }

        /// <summary>
        /// The backoff calls this with true on its retries, so they keep its state; each provider
        /// load result is reported to it as a success or a failure. Throws at once when there is no
        /// provider.
        /// </summary>
        private IPromise<bool> LoadInterstitial(bool exponentialBackOff)
        {
            if (_provider == null)
            {
                throw new ProviderNotSetupException();
            }
            if (_interLoadBackOff == null)
            {
                _interLoadBackOff = new ExponentialBackOff(() => LoadInterstitial(true));
            }
            else if (!exponentialBackOff)
            {
                _interLoadBackOff.Reset();
            }

            // Runs the provider load on the main thread, and only after the SDK is ready.
            return WaitUntilIntialized().ThenInMainThread(() => _provider.LoadInterstitial()
                .Then((loaded) =>
                {
                    if (_interLoadBackOff != null)
                    {
                        if (loaded)
                        {
                            _interLoadBackOff.Succeded();
                        }
                        else
                        {
                            _interLoadBackOff.Failed();
                        }
                    }
                    return loaded;
                })
            );
        }

        public IPromise<bool> DisplayInterstitial(AD_LOCATION location)
        {
            Debug.LogError("DisplayInterstitial");
            return DisplayInterstitial(location.ToString());
        }

        /// <summary>
        /// After the wait there are three paths. A ready ad is shown at once. With no loading
        /// screen set, a load starts in the background and false is returned. Otherwise a load
        /// races a TimeOutSecond timer, and result is settled once by whichever finishes first,
        /// since each writer checks Pending. A timeout rejects, so the caller sees a
        /// TimeoutException rather than false.
        /// </summary>
        public IPromise<bool> DisplayInterstitial(string location = null)
        {
            ShowLoadingScreen();

            return WaitUntilIntialized().Then(() =>
            {
                if (_provider.IsInterstitialReady)
                {
                    DestroyLoadingScreen();
                    AdsEvents.SendInterstitialPrint(subLocation: location);
                    return _provider.DisplayInterstitial();
                }

                if (_loadingScreen == null)
                {
                    LoadInterstitial();
                    return Promise<bool>.Resolved(false);
                }
                Promise<bool> result = new Promise<bool>();
                // Timeout branch: if the load has not yet settled result, it reports a no-fill and
                // rejects; either way it removes the loading screen.
                Sequence timeoutSequence = Sequence.Create().AddRealTimeDelay(TimeOutSecond).AddAction(() =>
                {
                    if (result.CurState == PromiseState.Pending)
                    {
                        AdsEvents.NoFillInterstitialAds();
                        result.Reject(new TimeoutException());
                    }
                    DestroyLoadingScreen();
                });

                // Load branch: stops the timer, then shows the ad only if the load worked and the
                // timeout has not already rejected result; a load that ends after the timeout
                // leaves result untouched.
                LoadInterstitial().Then((loaded) =>
                {
                    if (timeoutSequence.IsRunning)
                    {
                        timeoutSequence.StopNow();
                    }

                    DestroyLoadingScreen();

                    if (loaded)
                    {
                        if (result.CurState == PromiseState.Pending)
                        {
                            AdsEvents.SendInterstitialPrint(subLocation: location);
                            return _provider.DisplayInterstitial().Then((shown) =>
                            {
                                if (result.CurState == PromiseState.Pending)
                                {
                                    result.Resolve(shown);
                                }

                                return shown;
                            });
                        }
                    }

                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Resolve(false);
                    }

                    return Promise<bool>.Resolved(false);
                });

                timeoutSequence.Run();

                return result;
            })
            .Then((shown) =>
            {
                if (shown)
                {
                    MarkVideoAdsShown(AD_TYPE.Interstitial, location);
                }

                return shown;
            });
        }

        public bool IsRewardedReady { get { return _provider != null && _provider.IsRewardedReady; } }

        /// <summary>
        /// Uses the same backoff scheme as the interstitial load, but the flag is public: a call
        /// with false resets the backoff, and the backoff's own retries pass true.
        /// </summary>
        public IPromise<bool> LoadRewarded(bool exponentialBackOff = false)
        {
            Debug.LogError("LoadRewarded");
            if (_provider == null)
            {
                throw new ProviderNotSetupException();
            }
            if (_rewardedLoadBackOff == null)
            {
                _rewardedLoadBackOff = new ExponentialBackOff(() =>LoadRewarded(true));
            }
            else if (!exponentialBackOff)
            {
                _rewardedLoadBackOff.Reset();
            }
            return WaitUntilIntialized().ThenInMainThread(() => _provider.LoadRewarded()
                .Then((loaded) =>
                {
                    if (_rewardedLoadBackOff != null)
                    {
                        if (loaded)
                        {
                            _rewardedLoadBackOff.Succeded();
                        }
                        else
                        {
                            _rewardedLoadBackOff.Failed();
                        }
                    }
                    return loaded;
                })
            );
        }

        public IPromise<ActionToken> DisplayRewarded(AD_LOCATION location)
        {
            return DisplayRewarded(location.ToString());
        }

        /// <summary>
        /// Resolves to an ActionToken when the provider reports a shown ad. It resolves null when
        /// nothing is shown, or when no ad is ready and no loading screen is set. It rejects with
        /// TimeoutException when the load outlasts TimeOutSecond. The race works as in
        /// DisplayInterstitial.
        /// </summary>
        public IPromise<ActionToken> DisplayRewarded(string location = null)
        {
            Debug.LogError("DisplayRewarded");
            ShowLoadingScreen();

            return WaitUntilIntialized().Then(() =>
            {
                Promise<ActionToken> result = new Promise<ActionToken>();
                // A non-empty string from the provider means the ad was shown; an empty or null
                // one resolves null. On success a DISPLAY_REWARDED token is created, its JSON is
                // passed to DataLoader.GetOne without waiting for the reply, and the token is
                // returned at once.
                Func<string, ActionToken> shownCallback = (token) =>
                {
                    bool canShow = string.IsNullOrEmpty(token) == false;
                    if (!canShow)
                    {
                        if (result.CurState == PromiseState.Pending)
                        {
                            result.Resolve(null);
                        }
                        return null;
                    }
                    ActionToken actionToken = new ActionToken(ACTION_ID.DISPLAY_REWARDED.ToString());
                    DataLoader.GetOne<ActionToken>(
                        relativeUrl: "/signed/ads/reward/video/create",
                        key: "action_token",
                        data: actionToken.ToJSON());

                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Resolve(actionToken);
                    }

                    return actionToken;
                };

                // In this path the provider chain, not result, is returned, so its token goes
                // straight on to the final Then.
                if (_provider.IsRewardedReady)
                {
                    DestroyLoadingScreen();
                    AdsEvents.SendRewardedPrint(subLocation: location);
                    return _provider.DisplayRewarded().Then(shownCallback);
                }

                if (_loadingScreen == null)
                {
                    LoadRewarded();
                    return Promise<ActionToken>.Resolved(null);
                }

                Sequence timeoutSequence = Sequence.Create().AddRealTimeDelay(TimeOutSecond).AddAction(() =>
                  {
                      if (result.CurState == PromiseState.Pending)
                      {
                          AdsEvents.NoFillRewardedAds();
                          result.Reject(new TimeoutException());
                      }
                      DestroyLoadingScreen();
                  });

                LoadRewarded().Then((loaded) =>
                {
                    if (timeoutSequence.IsRunning)
                    {
                        timeoutSequence.StopNow();
                    }

                    DestroyLoadingScreen();

                    if (loaded)
                    {
                        if (result.CurState == PromiseState.Pending)
                        {
                            AdsEvents.SendRewardedPrint(subLocation: location);
                            return _provider.DisplayRewarded().Then(shownCallback);
                        }
                    }
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Resolve(null);
                    }

                    return Promise<ActionToken>.Resolved(null);
                });

                timeoutSequence.Run();

                return result;
            })
            .Then((shown) =>
            {
                if (shown != null)
                {
                    MarkVideoAdsShown(AD_TYPE.Rewarded, location);
                }

                return shown;
            });
        }



        /// <summary>
        /// Waits for the SDK first, so it rejects when there is no provider; HideBanner instead
        /// returns quietly.
        /// </summary>
        public IPromise DisplayBanner()
        {
            return WaitUntilIntialized().Then(() =>
            {
                _provider.DisplayBanner();
            });
        }

        public void HideBanner()
        {
            if (_provider == null)
            {
                return;
            }
            _provider.HideBanner();
        }
        private Promise<bool> _gdprPromise;
        /// <summary>
        /// A call made while another is pending returns that same promise. When the provider says a
        /// popup is needed, or force is set, the custom popup is used if its prefab and canvas are
        /// both set, otherwise the provider's own. When none is needed, both ad types load straight
        /// from the provider and the promise rejects with "No PopUp needed.", so a rejection here
        /// is the normal no-popup result.
        /// </summary>
        public IPromise<bool> ShowGDPRPopUp(bool force = false)
        {
            if (_gdprPromise != null && _gdprPromise.CurState == PromiseState.Pending)
            {
                return _gdprPromise;
            }
            _gdprPromise = WaitUntilIntialized().ThenInMainThread(() => 
            {
                if ( _provider.CanShowPopUp() || force)
                {
                    if (GDPRPopup == null || GDPRCanvas == null)
                    {
                        GDPREvents.SendGDPRPopupShowEvent();
                        return _provider.ShowGDPRPopUp(force);
                    }

                    GDPREvents.SendGDPRPopupShowEvent(true);
                    // Awake wires the buttons during Instantiate, and GetCallBack returns the
                    // promise those buttons settle.
                    GDPRPopup gdprPopUp = GameObject.Instantiate(GDPRPopup, GDPRCanvas);                    
                    return gdprPopUp.GetCallBack();
                }
                _provider.LoadRewarded();
                _provider.LoadInterstitial();
                return Promise<bool>.Rejected(new Exception("No PopUp needed."));
            });

            return _gdprPromise;
        }

        /// <summary>
        /// Runs after the SDK is ready and skips when the consent already matches, so the
        /// status-changed event fires only on a real change.
        /// </summary>
        internal void SetGDPRConsent(GDPREvents.CONSENT_TYPE type)
        {
            WaitUntilIntialized().Then(()=> {
                if (GetGDPRConsent()==type)
                {
                    return; 
                }
                _provider.SetGDPRConsent(type);
                GDPREvents.SendGDPRStatusChangedEvent(type);
            });
        }
        public GDPREvents.CONSENT_TYPE GetGDPRConsent()
        {
            return _provider.GetGDPRConsent();
        }
        /// <summary>
        /// Keeps the field and the cache in step, so the count survives a restart.
        /// </summary>
        private void SetNbGamesCount(int nb)
        {
            _nbGamesCount = nb;
            DataCache.CacheValue(NbGamesCountKey, _nbGamesCount);
        }

        /// <summary>
        /// Once the SDK has been seen ready, the flag stays set and later calls resolve at once;
        /// until then each call starts its own polling coroutine.
        /// </summary>
        private IPromise WaitUntilIntialized()
        {
            if (_isProviderInitialized)
            {
                return Promise.Resolved();
            }

            Promise prm = new Promise();

            MainThreadExecutor.ExecuteCoroutine(WaitUntilInitializedCoroutine(prm));
            return prm;
        }

        /// <summary>
        /// Polls every 0.1 s while the SDK is not ready, then waits one more tick. With no provider
        /// the loop ends at once and the promise rejects, leaving the flag false so the next call
        /// polls again.
        /// </summary>
        private IEnumerator WaitUntilInitializedCoroutine(Promise prm)
        {
            WaitForSeconds waiting = new WaitForSeconds(0.1f);
            while (_provider != null && !_provider.IsSDKInitialized())
            {
                yield return waiting;
            }

            yield return waiting;

            _isProviderInitialized = !(_provider == null);
            if (_isProviderInitialized)
            {
                prm.Resolve();
            }
            else
            {
                prm.Reject(new Exception("No Provider Defined."));
            }
        }
    }

}
