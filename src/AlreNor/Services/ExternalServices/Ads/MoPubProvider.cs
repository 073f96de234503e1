/*
 * Runs an ad SDK through one persistent MonoBehaviour that serves interstitial, rewarded and
 * banner ads and the consent dialog. Init picks the phone or tablet ad-unit set and starts the
 * SDK, and a coroutine waits for the SDK before loading plugins for every configured unit. Load
 * and Display methods send requests and return promises; the SDK event handlers, attached in
 * OnEnable and removed in OnDisable, settle those promises and raise notifications through
 * EventListenerCenter. Showing a full-screen ad hides any banner and remembers it, and the dismiss
 * or close handler restores it and requests the next ad. Until Init has chosen an active set, Load
 * calls reject and Display calls end in their catch blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Tools;
using AlreNor.Tools.Unity;
using RSG;
using UI;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace AlreNor.Services.ExternalServices.Ads
{
    public class MoPubProvider : MonoBehaviour, IAdsProvider
    {
        [SerializeField]
        private MoPubPlateformIds iPhone;

        [SerializeField]
        private MoPubPlateformIds iPad;

        /// <summary>
        /// This and androidTablet are the two sets SelectPlateform chooses between; a set whose
        /// isActive is false counts as no set at all.
        /// </summary>
        [SerializeField]
        private MoPubPlateformIds androidPhone;

        [SerializeField]
        private MoPubPlateformIds androidTablet;

        /// <summary>
        /// Non-null while an interstitial request is in flight or its ad is loaded;
        /// LoadInterstitial hands it back instead of sending another request.
        /// </summary>
        private Promise<bool> _loadingInterstitialPromise;
        /// <summary>
        /// Non-null only while a rewarded request is in flight, since the loaded, failed and
        /// expired handlers all null it.
        /// </summary>
        private Promise<bool> _loadingRewardedPromise;

        /// <summary>
        /// Null until Init runs, and stays null when the device's set is missing or inactive.
        /// </summary>
        private MoPubPlateformIds _choosenMoPubPlateform;
        
        /// <summary>
        /// Whether a banner was up when a full-screen ad was shown, so the dismiss or close handler
        /// can bring it back and then clear the flag.
        /// </summary>
        private bool wasShowingBanner;
        
        /// <summary>
        /// Set only at the end of InitCoroutine, after plugins for all three ad kinds are loaded.
        /// </summary>
        private bool adUnitsInitialized;
        
        /// <summary>
        /// Holds the first provider to wake; later copies destroy themselves in Awake.
        /// </summary>
        internal static MoPubProvider Instance;

        public bool IsInterstitialReady => isInterstitialReady;

        /// <summary>
        /// True from a successful rewarded load until the video is shown, clicked, rewarded,
        /// closed, expired, fails to play or fails to load.
        /// </summary>
        public bool IsRewardedReady => rewardedReady;
        
        /// <summary>
        /// Stays false after the SDK itself reports ready until InitCoroutine has also loaded the
        /// ad-unit plugins.
        /// </summary>
        public bool IsSDKInitialized()
        {
            return MoPubAndroid.IsSdkInitialized && adUnitsInitialized;
        }

        public void Init(string appleId, string androidId)
        {
            SelectPlateform();
            // Without an active set nothing is started, so IsSDKInitialized stays false and both
            // Load calls reject.
            if (_choosenMoPubPlateform == null) return;

            // The first interstitial ID is the unit the SDK is configured with, so interstitialIds
            // needs at least one entry.
            var adUnitId = _choosenMoPubPlateform.interstitialIds[0];
            MoPubBase.SdkConfiguration sdkConfiguration = new MoPubBase.SdkConfiguration
            {
                AdUnitId = adUnitId,
                NetworksToInit = new []{
                    MoPubBase.RewardedNetwork.AppLovin,
                    MoPubBase.RewardedNetwork.Unity,
                    MoPubBase.RewardedNetwork.Vungle,
                    MoPubBase.RewardedNetwork.IronSource,
                    MoPubBase.RewardedNetwork.Facebook,
                    MoPubBase.RewardedNetwork.Chartboost,
                    MoPubBase.RewardedNetwork.AdMob,
    }
            };
            MoPubAndroid.InitializeSdk(sdkConfiguration);
            // The coroutine waits on the SDK's ready flag instead of assuming InitializeSdk has
            // finished.
            StartCoroutine(InitCoroutine());
        }

        IEnumerator InitCoroutine()
        {
            // Polls every 0.2 seconds, with no time limit.
            while (!MoPubAndroid.IsSdkInitialized)
                yield return new WaitForSeconds(0.2f);
            // Plugins are loaded for every configured ID of each kind, while the request and show
            // calls below use only index 0.
            MoPubAndroid.LoadRewardedVideoPluginsForAdUnits(_choosenMoPubPlateform.rewardedIds);
            MoPubAndroid.LoadInterstitialPluginsForAdUnits(_choosenMoPubPlateform.interstitialIds);
            MoPubAndroid.LoadBannerPluginsForAdUnits(_choosenMoPubPlateform.bannerIds);
            adUnitsInitialized = true;
        }

        private void Awake()
        {
            // Keeps one provider across scene loads; a duplicate brought in by a later scene
            // removes its whole GameObject.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

        void SelectPlateform()
        {
            // Any device not detected as a tablet gets the phone set.
            _choosenMoPubPlateform = DeviceDetector.GetDeviceType() != DeviceDetector.DEVICE_TYPE.TABLET ? androidPhone : androidTablet;
            if (_choosenMoPubPlateform != null && !_choosenMoPubPlateform.isActive) _choosenMoPubPlateform = null;
        }

        #region CALLBACKS

        /// <summary>
        /// Handlers live only while the component is enabled; SDK events raised while it is
        /// disabled reach none of them, so promises waiting on those events are not settled by
        /// them.
        /// </summary>
        private void OnEnable()
        {
            MoPubManager.OnAdLoadedEvent += onAdLoadedEvent;
            MoPubManager.OnAdFailedEvent += onAdFailedEvent;
            MoPubManager.OnAdClickedEvent += onAdClickedEvent;
            MoPubManager.OnAdExpandedEvent += onAdExpandedEvent;
            MoPubManager.OnAdCollapsedEvent += onAdCollapsedEvent;

            MoPubManager.OnInterstitialLoadedEvent += onInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent += onInterstitialFailedEvent;
            MoPubManager.OnInterstitialShownEvent += onInterstitialShownEvent;
            MoPubManager.OnInterstitialClickedEvent += onInterstitialClickedEvent;
            MoPubManager.OnInterstitialDismissedEvent += onInterstitialDismissedEvent;
            MoPubManager.OnInterstitialExpiredEvent += onInterstitialExpiredEvent;

            MoPubManager.OnRewardedVideoLoadedEvent += onRewardedVideoLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent += onRewardedVideoFailedEvent;
            MoPubManager.OnRewardedVideoExpiredEvent += onRewardedVideoExpiredEvent;
            MoPubManager.OnRewardedVideoShownEvent += onRewardedVideoShownEvent;
            MoPubManager.OnRewardedVideoClickedEvent += onRewardedVideoClickedEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent += onRewardedVideoFailedToPlayEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent += onRewardedVideoReceivedRewardEvent;
            MoPubManager.OnRewardedVideoClosedEvent += onRewardedVideoClosedEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent += onRewardedVideoLeavingApplicationEvent;
            
            MoPubManager.OnConsentDialogFailedEvent += GDPRConstentFailed;
            MoPubManager.OnConsentDialogLoadedEvent += GDPRConstentLoaded;
            MoPubManager.OnConsentDialogShownEvent += GDPRConstentShown;
			MoPubManager.OnConsentStatusChangedEvent += GDPRConstentStatusChanged;
        }

        private void OnDisable()
        {
            // Removes exactly the handlers OnEnable adds, so enabling again does not attach them
            // twice.
            MoPubManager.OnAdLoadedEvent -= onAdLoadedEvent;
            MoPubManager.OnAdFailedEvent -= onAdFailedEvent;
            MoPubManager.OnAdClickedEvent -= onAdClickedEvent;
            MoPubManager.OnAdExpandedEvent -= onAdExpandedEvent;
            MoPubManager.OnAdCollapsedEvent -= onAdCollapsedEvent;

            MoPubManager.OnInterstitialLoadedEvent -= onInterstitialLoadedEvent;
            MoPubManager.OnInterstitialFailedEvent -= onInterstitialFailedEvent;
            MoPubManager.OnInterstitialShownEvent -= onInterstitialShownEvent;
            MoPubManager.OnInterstitialClickedEvent -= onInterstitialClickedEvent;
            MoPubManager.OnInterstitialDismissedEvent -= onInterstitialDismissedEvent;
            MoPubManager.OnInterstitialExpiredEvent -= onInterstitialExpiredEvent;

            MoPubManager.OnRewardedVideoLoadedEvent -= onRewardedVideoLoadedEvent;
            MoPubManager.OnRewardedVideoFailedEvent -= onRewardedVideoFailedEvent;
            MoPubManager.OnRewardedVideoExpiredEvent -= onRewardedVideoExpiredEvent;
            MoPubManager.OnRewardedVideoShownEvent -= onRewardedVideoShownEvent;
            MoPubManager.OnRewardedVideoClickedEvent -= onRewardedVideoClickedEvent;
            MoPubManager.OnRewardedVideoFailedToPlayEvent -= onRewardedVideoFailedToPlayEvent;
            MoPubManager.OnRewardedVideoReceivedRewardEvent -= onRewardedVideoReceivedRewardEvent;
            MoPubManager.OnRewardedVideoClosedEvent -= onRewardedVideoClosedEvent;
            MoPubManager.OnRewardedVideoLeavingApplicationEvent -= onRewardedVideoLeavingApplicationEvent;
            
            MoPubManager.OnConsentDialogFailedEvent -= GDPRConstentFailed;
            MoPubManager.OnConsentDialogLoadedEvent -= GDPRConstentLoaded;
            MoPubManager.OnConsentDialogShownEvent -= GDPRConstentShown;
            MoPubManager.OnConsentStatusChangedEvent -= GDPRConstentStatusChanged;
        }
        
        #endregion

        #region INTERSTITIAL

        /// <summary>
        /// Replaced on each DisplayInterstitial call and resolved only by the dismiss handler; an
        /// earlier unresolved one is simply dropped.
        /// </summary>
        private Promise<bool> interPromise;

        public IPromise<bool> DisplayInterstitial()
        {
            try
            {
                interPromise = new Promise<bool>();
                // The banner state is saved before hiding so onInterstitialDismissedEvent can show
                // it again.
                wasShowingBanner = showingBanner;
                if (wasShowingBanner)
                {
                    HideBanner();
                }
                
                // Shows whatever is loaded for the first interstitial ID; readiness is not checked
                // here.
                MoPubAndroid.ShowInterstitialAd(_choosenMoPubPlateform.interstitialIds[0]);
                return interPromise;
            }
            catch (Exception e)
            {
                Debug.LogError("Error displaying interstitial: " + e.Message);
                // Any exception, including the null set before Init, yields an already-resolved
                // false rather than a rejected promise.
                return Promise<bool>.Resolved(false);
            }
        }
        
        public IPromise<bool> LoadInterstitial()
        {
			if (_choosenMoPubPlateform == null || !_choosenMoPubPlateform.isActive)
	            return Promise<bool>.Rejected(new InactivePlatformException());
            
            // Repeat calls share one promise and send no second request.
            if (_loadingInterstitialPromise != null) return _loadingInterstitialPromise;

            // The analytics hook fires once per real request, not for calls that get the shared
            // promise back.
            AdsEvents.InterstitialRequestAds();
            MoPubAndroid.RequestInterstitialAd(_choosenMoPubPlateform.interstitialIds[0]);
            loadingInterstitial = true;
            _loadingInterstitialPromise = new Promise<bool>();
            return _loadingInterstitialPromise;
        }

        /// <summary>
        /// Exposed as IsInterstitialReady; true from a load until the ad is shown, dismissed or
        /// expired.
        /// </summary>
        private bool isInterstitialReady;
        private bool loadingInterstitial;
        
        private void onInterstitialLoadedEvent(string adUnitId)
        {
            Debug.Log("onInterstitialLoadedEvent: " + adUnitId);
            isInterstitialReady = true;
            loadingInterstitial = false;
            // The promise is left set after success, so later LoadInterstitial calls return this
            // resolved promise until show, dismiss or expiry clears it.
            _loadingInterstitialPromise.Resolve(true);
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Interstitial_Loaded, true);
        }

        private void onInterstitialFailedEvent(string errorMsg, string adUnitId)
        {
            Debug.Log("onInterstitialFailedEvent: " + errorMsg);
            isInterstitialReady = false;
            loadingInterstitial = false;
            AdsEvents.InterstitialAdsRequestFailed(adUnitId);
            // A failed load resolves false rather than rejecting, and clearing the promise lets
            // the next LoadInterstitial try again.
            _loadingInterstitialPromise.Resolve(false);
            _loadingInterstitialPromise = null;
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Interstitial_LoadFailed, true);
        }

        private void onInterstitialShownEvent(string adUnitId)
        {
            Debug.Log("onInterstitialShownEvent: " + adUnitId);
            isInterstitialReady = false;
            // Cleared as soon as the ad starts, so a load requested while it is on screen fetches
            // a new ad.
            _loadingInterstitialPromise = null;
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Interstitial_Started, true);
        }

        private void onInterstitialClickedEvent(string adUnitId)
        {
            Debug.Log("onInterstitialClickedEvent: " + adUnitId);
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Interstitial_Clicked, true);
        }

        private void onInterstitialDismissedEvent(string adUnitId)
        {
            Debug.Log("onInterstitialDismissedEvent: " + adUnitId);
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Interstitial_Closed, true);
            isInterstitialReady = false;
            // Cleared before LoadInterstitial so that call sends a fresh request instead of
            // returning the old resolved promise.
            _loadingInterstitialPromise = null;
            LoadInterstitial();
            // Resolves true on every dismiss, whether or not the ad was clicked.
            interPromise.Resolve(true);
            if (wasShowingBanner)
            {
                DisplayBanner();
                wasShowingBanner = false;
            }
        }

        private void onInterstitialExpiredEvent(string adUnitId)
        {
            Debug.Log("onInterstitialExpiredEvent: " + adUnitId);
            isInterstitialReady = false;
            // Cleared like on show, so the next LoadInterstitial requests a new ad.
            _loadingInterstitialPromise = null;
        }

        #endregion

        #region BANNER

        /// <summary>
        /// Tracks only what DisplayBanner and HideBanner did here; the SDK's banner events never
        /// change it.
        /// </summary>
        private bool showingBanner;
        
        public void DisplayBanner()
        {
            try
            {
                // A second call while a banner is up does nothing, which is why RefreshAds hides
                // first.
                if (showingBanner) return;
                
                // Uses the first banner ID at the set's configured position; if this throws,
                // showingBanner stays false.
                MoPubAndroid.CreateBanner(_choosenMoPubPlateform.bannerIds[0], _choosenMoPubPlateform.bannerPosition);
                showingBanner = true;
            }
            catch (Exception e)
            {
                Debug.LogError("Error displaying banner: " + e.Message);
            }
        }

        /// <summary>
        /// Destroys and recreates the banner; when none was showing, this just creates one.
        /// </summary>
        public void RefreshAds()
        {
            HideBanner();
            DisplayBanner();
        }

        public void HideBanner()
        {
            if (!showingBanner) return;

            // Hidden, then destroyed, on the same first banner ID that DisplayBanner created.
            MoPubAndroid.ShowBanner(_choosenMoPubPlateform.bannerIds[0], false);
            MoPubAndroid.DestroyBanner(_choosenMoPubPlateform.bannerIds[0]);
            showingBanner = false;
        }

        /// <summary>
        /// The banner event handlers only log, to the console and to any DebugMessage on screen;
        /// they change no state.
        /// </summary>
        private void onAdLoadedEvent(string adUnitId, float height)
        {
            Debug.Log("onAdLoadedEvent. height: " + height);
            Log("onAdLoadedEvent. height: " + height);
        }

        private void onAdFailedEvent(string errorMsg, string adUnitId)
        {
            Debug.Log("onAdFailedEvent: " + errorMsg);
            Log("onAdFailedEvent: " + errorMsg);
        }

        private void onAdClickedEvent(string adUnitId)
        {
            Debug.Log("onAdClickedEvent: " + adUnitId);
            Log("onAdClickedEvent: " + adUnitId);
        }

        private void onAdExpandedEvent(string adUnitId)
        {
            Debug.Log("onAdExpandedEvent: " + adUnitId);
            Log("onAdExpandedEvent: " + adUnitId);
        }

        private void onAdCollapsedEvent(string adUnitId)
        {
            Debug.Log("onAdCollapsedEvent: " + adUnitId);
            Log("onAdCollapsedEvent: " + adUnitId);
        }

        #endregion
        
        /// <summary>
        /// Looks up a DebugMessage on each call and overwrites its text; does nothing when none
        /// exists.
        /// </summary>
        void Log(string msg)
        {
            var debugMessage = FindObjectOfType<DebugMessage>();
            if (debugMessage != null) debugMessage.CurrentText = msg;
        }

        #region REWARDED

        /// <summary>
        /// Resolves with a reward token, with null when the video closed without a reward, or with
        /// an empty string when showing threw.
        /// </summary>
        private Promise<string> rewardedPromise;
        /// <summary>
        /// A fresh GUID set by the reward event; reset to null by each DisplayRewarded.
        /// </summary>
        private string videoRewarded;

        public IPromise<string> DisplayRewarded()
        {
            try
            {
                rewardedPromise = new Promise<string>();
                wasShowingBanner = showingBanner;
                // Cleared before showing so a token from an earlier video cannot resolve this
                // promise.
                videoRewarded = null;
                if (wasShowingBanner)
                {
                    HideBanner();
                }
                
                MoPubAndroid.ShowRewardedVideo(_choosenMoPubPlateform.rewardedIds[0]);
                return rewardedPromise;
            }
            catch (Exception e)
            {
                Debug.LogError("Error displaying rewarded: " + e.Message);
                return Promise<string>.Resolved(string.Empty);
            }
        }

        public IPromise<bool> LoadRewarded()
        {
            Debug.LogError("LoadRewarded");
			if (_choosenMoPubPlateform == null || !_choosenMoPubPlateform.isActive)
	            return Promise<bool>.Rejected(new InactivePlatformException());
            
            // Unlike the interstitial one, this promise is cleared once the ad loads, so a call
            // after a successful load sends a new request.
            if (_loadingRewardedPromise != null) return _loadingRewardedPromise;
            
            AdsEvents.RewardedRequestAds();
            MoPubAndroid.RequestRewardedVideo(_choosenMoPubPlateform.rewardedIds[0]);
            loadingRewarded = true;
            _loadingRewardedPromise = new Promise<bool>();
            return _loadingRewardedPromise;
        }

        private bool loadingRewarded;
        private bool rewardedReady;
        
        private void onRewardedVideoLoadedEvent(string adUnitId)
        {
            Debug.Log("onRewardedVideoLoadedEvent: " + adUnitId);
            // Resolved and then nulled, so after a load readiness shows only through rewardedReady
            // and the Loaded notification.
            _loadingRewardedPromise.Resolve(true);
            _loadingRewardedPromise = null;
            loadingRewarded = false;
            rewardedReady = true;
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Rewarded_Loaded, true);
        }

        private void onRewardedVideoFailedEvent(string errorMsg, string adUnitId)
        {
            Debug.Log("onRewardedVideoFailedEvent: " + errorMsg);
            _loadingRewardedPromise.Resolve(false);
            _loadingRewardedPromise = null;
            loadingRewarded = false;
            rewardedReady = false;
            AdsEvents.RewardedAdsRequestFailed(adUnitId);
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Rewarded_LoadFailed, true);
        }

        private void onRewardedVideoExpiredEvent(string adUnitId)
        {
            rewardedReady = false;
            // Resolves false for a pending load, if any; a later LoadRewarded then starts over.
            _loadingRewardedPromise?.Resolve(false);
            _loadingRewardedPromise = null;
            Debug.Log("onRewardedVideoExpiredEvent: " + adUnitId);
        }

        private void onRewardedVideoShownEvent(string adUnitId)
        {
            Debug.Log("onRewardedVideoShownEvent: " + adUnitId);
            rewardedReady = false;
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Rewarded_Started, true);
        }

        private void onRewardedVideoClickedEvent(string adUnitId)
        {
            Debug.Log("onRewardedVideoClickedEvent: " + adUnitId);
            rewardedReady = false;
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Rewarded_Clicked, true);
        }

        private void onRewardedVideoFailedToPlayEvent(string errorMsg, string adUnitId)
        {
            Debug.Log("onRewardedVideoFailedToPlayEvent: " + errorMsg);
            rewardedReady = false;
            // Sent only to the GAME_ANALYTICS provider; this handler does not settle
            // rewardedPromise.
            AnalyticsCenter.SendEvent("fail rewarded:" + errorMsg, null, AnalyticsCenter.PROVIDERS.GAME_ANALYTICS);
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Rewarded_Error, true);
        }

        private void onRewardedVideoReceivedRewardEvent(string adUnitId, string label, float amount)
        {
            Debug.Log("onRewardedVideoReceivedRewardEvent: " + adUnitId + " -> " + label + " -> " + amount);
            // Each reward gets a distinct token; a second reward event during one video replaces
            // the first token.
            videoRewarded = Guid.NewGuid().ToString();
            rewardedReady = false;
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Rewarded_Reward, true);
        }

        private void onRewardedVideoClosedEvent(string adUnitId)
        {
            Debug.Log("onRewardedVideoClosedEvent: " + adUnitId);
            EventListenerCenter.Default.SetValueAndForceNotify(AdsCenter.Notif_Rewarded_Closed, true);
            // Checked for Pending because the leaving-application handler may already have
            // resolved it.
            if (rewardedPromise != null && rewardedPromise.CurState == PromiseState.Pending)
            {
                rewardedPromise.Resolve(videoRewarded);
            }
            rewardedReady = false;
            // Requests the next rewarded ad, or gets back the in-flight promise if one is pending.
            LoadRewarded();
            if (wasShowingBanner)
            {
                DisplayBanner();
                wasShowingBanner = false;
            }
        }

        private void onRewardedVideoLeavingApplicationEvent(string adUnitId)
        {
            Debug.Log("onRewardedVideoLeavingApplicationEvent: " + adUnitId);
            // Leaving the app resolves early only once the reward is granted; otherwise the close
            // event resolves, with the reward if it came meanwhile. A settled promise is left as is.
            if (rewardedPromise != null && rewardedPromise.CurState == PromiseState.Pending && videoRewarded != null)
            {
                rewardedPromise.Resolve(videoRewarded);
            }
        }

        #endregion
        
        #region GDPR

        /// <summary>
        /// Only DENIED revokes; ACCEPTED and any other type grant consent.
        /// </summary>
        public void SetGDPRConsent(GDPREvents.CONSENT_TYPE type)
        {
            switch (type)
            {
                case GDPREvents.CONSENT_TYPE.ACCEPTED:
                    MoPubAndroid.PartnerApi.GrantConsent();
                    break;
                
                case GDPREvents.CONSENT_TYPE.DENIED:
                    MoPubAndroid.PartnerApi.RevokeConsent();
                    break;
                
                default:
                    MoPubAndroid.PartnerApi.GrantConsent();
                    break;
            }
        }

        public GDPREvents.CONSENT_TYPE GetGDPRConsent()
        {
            return GetGDPRConsent(MoPubAndroid.CurrentConsentStatus);
        }

        /// <summary>
        /// Any SDK status other than Consented or Denied reads as UNKNOWN.
        /// </summary>
        private static GDPREvents.CONSENT_TYPE GetGDPRConsent(MoPubBase.Consent.Status status)
        {
            switch (status)
            {
                case MoPubBase.Consent.Status.Consented:
                    return GDPREvents.CONSENT_TYPE.ACCEPTED;
                
                case MoPubBase.Consent.Status.Denied:
                    return GDPREvents.CONSENT_TYPE.DENIED;
                
                default:
                    return GDPREvents.CONSENT_TYPE.UNKNOWN;
            }
        }
        
        private Promise<bool> _gdprPromise;
        
        /// <summary>
        /// While a dialog promise is pending, the same promise comes back and no new dialog is
        /// loaded; otherwise the dialog is loaded, GDPRConstentLoaded shows it, and a status change
        /// or failure settles the promise.
        /// </summary>
        public IPromise<bool> ShowGDPRPopUp(bool force = false)
        {
            if (_gdprPromise != null && _gdprPromise.CurState == PromiseState.Pending) return _gdprPromise;
            
            _gdprPromise = new Promise<bool>();
            MoPubAndroid.LoadConsentDialog();
            
            return _gdprPromise;
        }

        private void GDPRConstentFailed(string error)
        {
            // Rejects with the SDK's error text, then asks AdsCenter to load both ad kinds anyway.
            _gdprPromise.Reject(new Exception(error));
            AdsCenter.Instance.LoadInterstitial();
            AdsCenter.Instance.LoadRewarded();
        }

        private void GDPRConstentLoaded()
        {
            MoPubAndroid.ShowConsentDialog();
        }

        private void GDPRConstentStatusChanged(MoPubBase.Consent.Status oldStatus, MoPubBase.Consent.Status newStatus, bool canCollect)
        {
            // Changes before IsSDKInitialized is true are ignored entirely: the promise is not
            // settled and no ads are requested.
            if (!IsSDKInitialized()) return;
            
            if (_gdprPromise != null && _gdprPromise.CurState == PromiseState.Pending)
            {
                _gdprPromise.Resolve(newStatus == MoPubBase.Consent.Status.Consented);
            }
            // Both ad kinds are reloaded after every status change, whether or not a dialog
            // promise was pending.
            AdsCenter.Instance.LoadInterstitial();
            AdsCenter.Instance.LoadRewarded();
        }

        private void GDPRConstentShown()
        {
        }

        public bool CanShowPopUp()
        {
            var gdprApplicable = MoPubAndroid.IsGdprApplicable;
            // A null applicability counts the same as true; the SDK must also report that the
            // dialog should be shown.
            return (gdprApplicable == null || gdprApplicable == true) && MoPubAndroid.ShouldShowConsentDialog;
        }

        #endregion
    }
}
