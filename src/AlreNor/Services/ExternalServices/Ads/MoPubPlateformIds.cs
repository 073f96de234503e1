/*
 * Serializable per-platform ad settings: an active flag, the banner type and position, and arrays
 * of ad unit ids for rewarded, interstitial and banner formats, each with one default entry.
 */
using System;
using UnityEngine;

namespace AlreNor.Services.ExternalServices.Ads
{
    [Serializable]
    public class MoPubPlateformIds
    {
        [SerializeField]
        internal bool isActive;
        [SerializeField]
        internal MoPubBase.BannerType bannerType;
        [SerializeField]
        internal MoPubBase.AdPosition bannerPosition;
        [SerializeField]
        internal string[] rewardedIds = new string[] { "REWARDED_ID" };
        [SerializeField]
        internal string[] interstitialIds = new string[] { "INTER_ID" };
        [SerializeField]
        internal string[] bannerIds = new string[] { "BANNER_ID" };
    }
}
