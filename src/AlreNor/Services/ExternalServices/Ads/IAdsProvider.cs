using RSG;

namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// An ad network as AdsCenter drives it: loads and shows as promises, the banner, and consent.
    /// </summary>
    public interface IAdsProvider
    {
        void Init(string appleId, string androidId);
        bool IsSDKInitialized();

        bool IsInterstitialReady { get; }
        IPromise<bool> LoadInterstitial();
        IPromise<bool> DisplayInterstitial();

        bool IsRewardedReady { get; }
        IPromise<bool> LoadRewarded();
        /// <summary>
        /// Resolves with a token when a reward was granted, null or empty when none was.
        /// </summary>
        IPromise<string> DisplayRewarded();

        void DisplayBanner();
        void HideBanner();

        bool CanShowPopUp();
        IPromise<bool> ShowGDPRPopUp(bool force = false);
        void SetGDPRConsent(GDPREvents.CONSENT_TYPE type);
        GDPREvents.CONSENT_TYPE GetGDPRConsent();
    }
}
