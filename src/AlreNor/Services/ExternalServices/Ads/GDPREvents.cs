using System.Collections.Generic;
using AlreNor.Services.ExternalServices.Analytics;

namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// The consent states, and the analytics events of the consent popup, sent through AnalyticsCenter.
    /// </summary>
    public static class GDPREvents
    {
        public enum CONSENT_TYPE
        {
            ACCEPTED,
            DENIED,
            UNKNOWN
        }

        /// <summary>
        /// custom is true for the game's own popup, false for the ad network's dialog.
        /// </summary>
        public static void SendGDPRPopupShowEvent(bool custom = false)
        {
            AnalyticsCenter.SendEvent("GDPR_POPUP_SHOW", new Dictionary<string, object> { { "custom", custom } });
        }

        public static void SendGDPRStatusChangedEvent(CONSENT_TYPE type)
        {
            AnalyticsCenter.SendEvent("GDPR_STATUS_CHANGED", new Dictionary<string, object> { { "status", type.ToString() } });
        }
    }
}
