// Stand-in for the MoPub ad SDK (not MoPub's code): its callbacks and state, kept by a hidden object that survives
// scene loads, created on first use, which raises the callbacks from its Update on a later frame. The public
// switches let a run choose what the network answers: NoFill, LoadSeconds, GdprApplies, AnswerConsentDialog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Callbacks the stand-in never raises (clicks, expanding, expiry, leaving the app) are still there to subscribe to.
#pragma warning disable 67

public class MoPubManager : MonoBehaviour
{
    /// <summary>When true, every ad request (interstitial, rewarded, banner) fails with "NO_FILL".</summary>
    public static bool NoFill;

    /// <summary>Real seconds that loading an ad or the consent dialog takes (at least one frame).</summary>
    public static float LoadSeconds = 1f;

    /// <summary>Whether GDPR applies to the user, as the SDK finds out at initialization.</summary>
    public static bool GdprApplies = true;

    public static event Action<string, float> OnAdLoadedEvent;
    public static event Action<string, string> OnAdFailedEvent;
    public static event Action<string> OnAdClickedEvent;
    public static event Action<string> OnAdExpandedEvent;
    public static event Action<string> OnAdCollapsedEvent;

    public static event Action<string> OnInterstitialLoadedEvent;
    public static event Action<string, string> OnInterstitialFailedEvent;
    public static event Action<string> OnInterstitialShownEvent;
    public static event Action<string> OnInterstitialClickedEvent;
    public static event Action<string> OnInterstitialDismissedEvent;
    public static event Action<string> OnInterstitialExpiredEvent;

    public static event Action<string> OnRewardedVideoLoadedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;
    public static event Action<string> OnRewardedVideoExpiredEvent;
    public static event Action<string> OnRewardedVideoShownEvent;
    public static event Action<string> OnRewardedVideoClickedEvent;
    public static event Action<string, string> OnRewardedVideoFailedToPlayEvent;
    public static event Action<string, string, float> OnRewardedVideoReceivedRewardEvent;
    public static event Action<string> OnRewardedVideoClosedEvent;
    public static event Action<string> OnRewardedVideoLeavingApplicationEvent;

    public static event Action<string> OnConsentDialogFailedEvent;
    public static event Action OnConsentDialogLoadedEvent;
    public static event Action OnConsentDialogShownEvent;
    public static event Action<MoPubBase.Consent.Status, MoPubBase.Consent.Status, bool> OnConsentStatusChangedEvent;

    /// <summary>True while the SDK's consent dialog is on screen, waiting for AnswerConsentDialog.</summary>
    public static bool ConsentDialogShown => _instance != null && _instance._dialogShown;

    /// <summary>The user answers the consent dialog on screen: the status changes and OnConsentStatusChangedEvent
    /// follows on a later frame. False (and nothing happens) when no dialog is shown.</summary>
    public static bool AnswerConsentDialog(bool consent)
    {
        if (!ConsentDialogShown)
        {
            return false;
        }
        _instance._dialogShown = false;
        Debug.Log("[MoPub] consent dialog answered " + (consent ? "yes" : "no"));
        SetConsentStatus(consent ? MoPubBase.Consent.Status.Consented : MoPubBase.Consent.Status.Denied);
        return true;
    }

    /// <summary>Whether the banner of this ad unit has loaded and is visible.</summary>
    public static bool IsBannerShown(string adUnitId)
    {
        return _instance != null && _instance._banners.TryGetValue(adUnitId, out var shown) && shown;
    }

    private const string ConsentKey = "MoPubStandIn.ConsentStatus";
    private const float BannerHeight = 50f;

    private static MoPubManager _instance;

    private class Pending
    {
        public int Frame;
        public float Due;
        public Action Action;
    }

    private readonly List<Pending> _pending = new List<Pending>();
    private readonly HashSet<string> _adUnits = new HashSet<string>();
    private readonly HashSet<string> _loadedAds = new HashSet<string>();
    private readonly Dictionary<string, bool> _banners = new Dictionary<string, bool>();
    private bool _sdkInitialized;
    private bool _dialogLoaded;
    private bool _dialogShown;

    private static MoPubManager Instance
    {
        get
        {
            if (_instance == null)
            {
                DropDestroyedSubscribers();
                var holder = new GameObject("MoPubManager");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<MoPubManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The host's Reset wipes objects without OnDisable, so a wiped MoPubProvider would stay subscribed to these
    /// static callbacks: a new manager (a new run) drops the callbacks of destroyed objects.
    /// </summary>
    private static void DropDestroyedSubscribers()
    {
        foreach (var field in typeof(MoPubManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (field.GetValue(null) is Delegate callbacks)
            {
                field.SetValue(null, Delegate.Combine(callbacks.GetInvocationList()
                    .Where(callback => !(callback.Target is UnityEngine.Object target) || target != null).ToArray()));
            }
        }
    }

    private static void Later(Action action, float seconds = 0f)
    {
        Instance._pending.Add(new Pending { Frame = Time.frameCount, Due = Time.unscaledTime + seconds, Action = action });
    }

    /// <summary>Runs what was queued before this frame and is due; what those queue waits for a later frame.</summary>
    private void Update()
    {
        for (var i = 0; i < _pending.Count; i++)
        {
            var pending = _pending[i];
            if (pending.Frame >= Time.frameCount || pending.Due > Time.unscaledTime)
            {
                continue;
            }
            _pending.RemoveAt(i--);
            pending.Action();
        }
    }

    internal static bool SdkInitialized => _instance != null && _instance._sdkInitialized;

    internal static MoPubBase.Consent.Status ConsentStatus =>
        (MoPubBase.Consent.Status)Enum.Parse(typeof(MoPubBase.Consent.Status), PlayerPrefs.GetString(ConsentKey, "Unknown"));

    internal static void InitializeSdk(MoPubBase.SdkConfiguration configuration)
    {
        Debug.Log("[MoPub] initializing with ad unit " + configuration.AdUnitId + ", networks " + string.Join(", ", configuration.NetworksToInit));
        Later(() => _instance._sdkInitialized = true);
    }

    internal static void AddAdUnits(string[] adUnitIds)
    {
        Instance._adUnits.UnionWith(adUnitIds);
    }

    internal static void RequestInterstitial(string adUnitId)
    {
        Load("interstitial " + adUnitId, adUnitId,
            () => OnInterstitialLoadedEvent?.Invoke(adUnitId), error => OnInterstitialFailedEvent?.Invoke(error, adUnitId));
    }

    internal static void RequestRewarded(string adUnitId)
    {
        Load("rewarded " + adUnitId, adUnitId,
            () => OnRewardedVideoLoadedEvent?.Invoke(adUnitId), error => OnRewardedVideoFailedEvent?.Invoke(error, adUnitId));
    }

    /// <summary>After LoadSeconds the ad is loaded, unless its ad unit was never set up or NoFill is on.</summary>
    private static void Load(string ad, string adUnitId, Action loaded, Action<string> failed)
    {
        Later(() =>
        {
            var error = LoadError(adUnitId);
            Debug.Log("[MoPub] " + ad + (error == null ? " loaded" : " failed: " + error));
            if (error != null)
            {
                failed(error);
                return;
            }
            _instance._loadedAds.Add(ad);
            loaded();
        }, LoadSeconds);
    }

    private static string LoadError(string adUnitId)
    {
        return !_instance._adUnits.Contains(adUnitId) ? "AD_UNIT_NOT_INITIALIZED" : NoFill ? "NO_FILL" : null;
    }

    /// <summary>A loaded interstitial is shown, then dismissed on the next frame.</summary>
    internal static void ShowInterstitial(string adUnitId)
    {
        if (!Instance._loadedAds.Remove("interstitial " + adUnitId))
        {
            Debug.Log("[MoPub] no interstitial loaded for " + adUnitId);
            return;
        }
        Debug.Log("[MoPub] interstitial " + adUnitId + " shown");
        Later(() =>
        {
            OnInterstitialShownEvent?.Invoke(adUnitId);
            Later(() => OnInterstitialDismissedEvent?.Invoke(adUnitId));
        });
    }

    /// <summary>A loaded rewarded video is shown, then watched to the end: the reward, then the close.</summary>
    internal static void ShowRewarded(string adUnitId)
    {
        if (!Instance._loadedAds.Remove("rewarded " + adUnitId))
        {
            Debug.Log("[MoPub] no rewarded video loaded for " + adUnitId);
            Later(() => OnRewardedVideoFailedToPlayEvent?.Invoke("NO_AD_LOADED", adUnitId));
            return;
        }
        Debug.Log("[MoPub] rewarded video " + adUnitId + " shown");
        Later(() =>
        {
            OnRewardedVideoShownEvent?.Invoke(adUnitId);
            Later(() =>
            {
                OnRewardedVideoReceivedRewardEvent?.Invoke(adUnitId, "reward", 1f);
                OnRewardedVideoClosedEvent?.Invoke(adUnitId);
            });
        });
    }

    /// <summary>The banner shows once it has loaded (OnAdLoadedEvent with its height) or fails like an ad.</summary>
    internal static void CreateBanner(string adUnitId, MoPubBase.AdPosition position)
    {
        Debug.Log("[MoPub] banner " + adUnitId + " created at " + position);
        Instance._banners[adUnitId] = false;
        Later(() =>
        {
            if (!_instance._banners.ContainsKey(adUnitId))
            {
                return;
            }
            var error = LoadError(adUnitId);
            if (error != null)
            {
                OnAdFailedEvent?.Invoke(error, adUnitId);
                return;
            }
            _instance._banners[adUnitId] = true;
            OnAdLoadedEvent?.Invoke(adUnitId, BannerHeight);
        }, LoadSeconds);
    }

    internal static void ShowBanner(string adUnitId, bool shouldShow)
    {
        if (Instance._banners.ContainsKey(adUnitId))
        {
            _instance._banners[adUnitId] = shouldShow;
            Debug.Log("[MoPub] banner " + adUnitId + (shouldShow ? " shown" : " hidden"));
        }
    }

    internal static void DestroyBanner(string adUnitId)
    {
        if (Instance._banners.Remove(adUnitId))
        {
            Debug.Log("[MoPub] banner " + adUnitId + " destroyed");
        }
    }

    internal static void LoadConsentDialog()
    {
        Later(() =>
        {
            if (!_instance._sdkInitialized)
            {
                OnConsentDialogFailedEvent?.Invoke("SDK_NOT_INITIALIZED");
                return;
            }
            _instance._dialogLoaded = true;
            OnConsentDialogLoadedEvent?.Invoke();
        }, LoadSeconds);
    }

    internal static void ShowConsentDialog()
    {
        if (!Instance._dialogLoaded)
        {
            Debug.Log("[MoPub] no consent dialog loaded");
            return;
        }
        _instance._dialogLoaded = false;
        _instance._dialogShown = true;
        Debug.Log("[MoPub] consent dialog shown");
        Later(() => OnConsentDialogShownEvent?.Invoke());
    }

    /// <summary>Kept in PlayerPrefs, as a device keeps it across runs; a change raises OnConsentStatusChangedEvent.</summary>
    internal static void SetConsentStatus(MoPubBase.Consent.Status status)
    {
        var old = ConsentStatus;
        if (old == status)
        {
            return;
        }
        PlayerPrefs.SetString(ConsentKey, status.ToString());
        PlayerPrefs.Save();
        Debug.Log("[MoPub] consent status " + old + " -> " + status);
        var canCollect = status == MoPubBase.Consent.Status.Consented || !GdprApplies;
        Later(() => OnConsentStatusChangedEvent?.Invoke(old, status, canCollect));
    }
}
