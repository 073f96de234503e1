/*
 * The two ad formats; AdsEvents tags each event with one by name.
 */
namespace AlreNor.Services.ExternalServices.Ads
{
    public enum AD_TYPE
    {
        Interstitial,
        Rewarded
    }
}
