/*
 * Both public methods funnel into Send, which builds one parameter dictionary with the fixed keys
 * currency, amount, item_type and item_id. The two differ only in the common event name they pass
 * as the key.
 */
using System.Collections.Generic;

namespace AlreNor.Services.ExternalServices.Analytics
{
    /// <summary>
    /// Flows of the game's currencies, sent through AnalyticsCenter as the common earned and spent
    /// resource events.
    /// </summary>
    public static class GameEvents
    {
        public static void ResourcesSpent(string currency, float amount, string itemType, string itemId)
        {
            Send(CommonEventName.SpentResources, currency, amount, itemType, itemId);
        }

        public static void ResourcesEarned(string currency, float amount, string itemType, string itemId)
        {
            Send(CommonEventName.EarnedResources, currency, amount, itemType, itemId);
        }

        private static void Send(string key, string currency, float amount, string itemType, string itemId)
        {
            // Null item values are sent as they are, but the dictionary itself is never null, as
            // IAnalyticsProvider expects.
            AnalyticsCenter.SendEvent(key, new Dictionary<string, object>
            {
                { "currency", currency },
                { "amount", amount },
                { "item_type", itemType },
                { "item_id", itemId }
            });
        }
    }
}
