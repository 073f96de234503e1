using System.Collections.Generic;
using AlreNor.Services.ExternalServices.Analytics;

namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// Analytics events of the ads life cycle (request, failure, no fill, print, shown), sent through
    /// AnalyticsCenter with the ad type and, where known, the location.
    /// </summary>
    public static class AdsEvents
    {
        public static void InterstitialRequestAds()
        {
            Send("ADS_REQUEST", AD_TYPE.Interstitial);
        }

        public static void RewardedRequestAds()
        {
            Send("ADS_REQUEST", AD_TYPE.Rewarded);
        }

        public static void InterstitialAdsRequestFailed(string adUnitId)
        {
            Send("ADS_REQUEST_FAILED", AD_TYPE.Interstitial, "ad_unit", adUnitId);
        }

        public static void RewardedAdsRequestFailed(string adUnitId)
        {
            Send("ADS_REQUEST_FAILED", AD_TYPE.Rewarded, "ad_unit", adUnitId);
        }

        public static void NoFillInterstitialAds()
        {
            Send("ADS_NO_FILL", AD_TYPE.Interstitial);
        }

        public static void NoFillRewardedAds()
        {
            Send("ADS_NO_FILL", AD_TYPE.Rewarded);
        }

        /// <summary>
        /// Sent when an ad is about to be shown at subLocation.
        /// </summary>
        public static void SendInterstitialPrint(string subLocation = null)
        {
            Send("ADS_PRINT", AD_TYPE.Interstitial, "sub_location", subLocation);
        }

        public static void SendRewardedPrint(string subLocation = null)
        {
            Send("ADS_PRINT", AD_TYPE.Rewarded, "sub_location", subLocation);
        }

        /// <summary>
        /// Sent once the ad has been seen, as the common show event of its type.
        /// </summary>
        public static void AdsShown(AD_TYPE type, string location = null)
        {
            string key = type == AD_TYPE.Interstitial ? CommonEventName.ShowInterstitial : CommonEventName.ShowRewarded;
            Send(key, type, "location", location);
        }

        private static void Send(string key, AD_TYPE type, string name = null, string value = null)
        {
            var parameters = new Dictionary<string, object> { { "type", type.ToString() } };
            if (name != null)
            {
                parameters.Add(name, value);
            }
            AnalyticsCenter.SendEvent(key, parameters);
        }
    }
}
