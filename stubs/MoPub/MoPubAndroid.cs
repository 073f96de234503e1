// Stand-in for the MoPub ad SDK (not MoPub's code): the Android entry points. Each acts on the state that
// MoPubManager keeps and answers through MoPubManager's events on a later frame.
public static class MoPubAndroid
{
    public static bool IsSdkInitialized => MoPubManager.SdkInitialized;

    /// <summary>Null until the SDK is initialized (not known yet), then MoPubManager.GdprApplies.</summary>
    public static bool? IsGdprApplicable => MoPubManager.SdkInitialized ? MoPubManager.GdprApplies : (bool?)null;

    public static bool ShouldShowConsentDialog => MoPubManager.GdprApplies && CurrentConsentStatus == MoPubBase.Consent.Status.Unknown;

    public static MoPubBase.Consent.Status CurrentConsentStatus => MoPubManager.ConsentStatus;

    public static void InitializeSdk(MoPubBase.SdkConfiguration configuration) => MoPubManager.InitializeSdk(configuration);

    public static void LoadRewardedVideoPluginsForAdUnits(string[] adUnitIds) => MoPubManager.AddAdUnits(adUnitIds);

    public static void LoadInterstitialPluginsForAdUnits(string[] adUnitIds) => MoPubManager.AddAdUnits(adUnitIds);

    public static void LoadBannerPluginsForAdUnits(string[] adUnitIds) => MoPubManager.AddAdUnits(adUnitIds);

    public static void RequestInterstitialAd(string adUnitId) => MoPubManager.RequestInterstitial(adUnitId);

    public static void ShowInterstitialAd(string adUnitId) => MoPubManager.ShowInterstitial(adUnitId);

    public static void RequestRewardedVideo(string adUnitId) => MoPubManager.RequestRewarded(adUnitId);

    public static void ShowRewardedVideo(string adUnitId) => MoPubManager.ShowRewarded(adUnitId);

    public static void CreateBanner(string adUnitId, MoPubBase.AdPosition position) => MoPubManager.CreateBanner(adUnitId, position);

    public static void ShowBanner(string adUnitId, bool shouldShow) => MoPubManager.ShowBanner(adUnitId, shouldShow);

    public static void DestroyBanner(string adUnitId) => MoPubManager.DestroyBanner(adUnitId);

    public static void LoadConsentDialog() => MoPubManager.LoadConsentDialog();

    public static void ShowConsentDialog() => MoPubManager.ShowConsentDialog();

    /// <summary>Consent given or taken back by the app itself (its own popup), not through the SDK's dialog.</summary>
    public static class PartnerApi
    {
        public static void GrantConsent() => MoPubManager.SetConsentStatus(MoPubBase.Consent.Status.Consented);

        public static void RevokeConsent() => MoPubManager.SetConsentStatus(MoPubBase.Consent.Status.Denied);
    }
}
