/*
 * Sends analytics events to a fixed set of providers held by a lazily created singleton. Each
 * SendEvent runs a coroutine that creates the instance when needed, waits until every provider
 * reports ready, then passes the event to each provider whose flag is in the mask. Transactions
 * also go straight to the Tenjin provider's SDK object before being sent as an IAP event.
 */
using System;
using System.Collections.Generic;
using AlreNor.Tools.Unity;
using UnityEngine;

namespace AlreNor.Services.ExternalServices.Analytics
{
    public class AnalyticsCenter
    {
        private static AnalyticsCenter _instance;

        /// <summary>
        /// ALL (0x3F) sets all six bits. Only UNITY, FACEBOOK, TENJIN and GAME_ANALYTICS have
        /// registered providers, so the other flags select nothing.
        /// </summary>
        [Flags]
        public enum PROVIDERS
        {
            NONE        = 0x00,
            ALL         = 0x3F,
            UNITY       = 0x01,
            FACEBOOK    = 0x02,
            TENJIN      = 0x04,
            WEB_GL      = 0x08,
            ANSWERS     = 0x10,
            GAME_ANALYTICS = 0x20,
        }
        
        /// <summary>
        /// Keyed by single flags, which WaitForInstance tests against the caller's mask.
        /// </summary>
        private Dictionary<PROVIDERS, IAnalyticsProvider> _providers;
        /// <summary>
        /// Kept apart from the dictionary so SendTransaction can reach the Tenjin SDK object
        /// directly.
        /// </summary>
        private TenjinProvider tenjinProvider;
        
        private AnalyticsCenter()
        {
            DefineProviders();
        }

        private static void Init()
        {
            _instance = new AnalyticsCenter();
        }

        /// <summary>
        /// Tenjin's provider is a component on a new GameObject kept across scene loads; Init is
        /// called on each provider only once all are registered.
        /// </summary>
        protected virtual void DefineProviders()
        {
            _providers = new Dictionary<PROVIDERS, IAnalyticsProvider>();
            _providers.Add(PROVIDERS.UNITY, new UnityAnalytics());
            _providers.Add(PROVIDERS.FACEBOOK, new FacebookAnalytics());
            
            var tenjinGameObject = new GameObject("Tenjin");
            tenjinProvider = tenjinGameObject.AddComponent<TenjinProvider>();
            _providers.Add(PROVIDERS.TENJIN, tenjinProvider);
            UnityEngine.Object.DontDestroyOnLoad(tenjinGameObject);
            
            _providers.Add(PROVIDERS.GAME_ANALYTICS, new GameAnalyticsProvider());
            
            foreach (var provider in _providers.Values)
            {
                provider.Init();   
            }
        }
        
        #region Static functions
        
        public static void SendShowPage(string page)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "Page", page }
            };
            SendEvent("SHOW_PAGE", parameters);
        }
        
        public static void SendTransaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId = null, string receipt = null, string signature = null, PROVIDERS providersMask = PROVIDERS.ALL)
        {
            // Touches _instance directly, so the instance is created here when no SendEvent has
            // created it yet.
            if (_instance == null)
            {
                Init();
            }
            // Tenjin gets the full transaction whatever the mask; the mask only decides who gets
            // the IAP event.
            _instance.tenjinProvider.TenjinInstance.Transaction(productId, currencyCode, quantity, unitPrice, transactionId, receipt, signature);
            
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "ID", productId },
                { "CurrencyCode", currencyCode },
            };
            // The IAP event carries only the product ID and currency; with the default ALL mask,
            // Tenjin receives it as well.
            SendEvent("IAP", parameters, providersMask);
        }
        
        public static void SendEvent(string key, float value, PROVIDERS providersMask = PROVIDERS.UNITY |
                                                                     PROVIDERS.FACEBOOK |
                                                                     PROVIDERS.WEB_GL |
                                                                     PROVIDERS.ANSWERS |
                                                                     PROVIDERS.GAME_ANALYTICS)
        {
            // The value is wrapped in a one-entry dictionary under the key "value".
            SendEvent(key, new Dictionary<string, object> { {"value" , value} }, providersMask);
        }
        
        /// <summary>
        /// The default mask leaves out TENJIN, so plain events reach Tenjin only when the caller
        /// asks for it.
        /// </summary>
        public static void SendEvent(string key, Dictionary<string, object> parameters = null, PROVIDERS providersMask = PROVIDERS.UNITY |
                                                                     PROVIDERS.FACEBOOK |
                                                                     PROVIDERS.WEB_GL |
                                                                     PROVIDERS.ANSWERS |
                                                                     PROVIDERS.GAME_ANALYTICS)
        {
            // The event goes out only once every provider is ready, which may be frames after this
            // call returns.
            MainThreadExecutor.ExecuteCoroutine(WaitForInstance(key, parameters, providersMask));
        }

        static System.Collections.IEnumerator WaitForInstance(string key, Dictionary<string, object> parameters, PROVIDERS providersMask = PROVIDERS.ALL)
        {
            while (true)
            {
                // Creates the instance on first use and waits a frame before checking readiness.
                if (_instance == null)
                {
                    Init();
                    yield return new WaitForEndOfFrame();
                    continue;
                }
                
                var isReady = true;
                // All providers must be ready, so one slow provider holds back events for every
                // mask; polling repeats every 0.05 seconds with no limit.
                foreach (var p in _instance._providers.Values)
                {
                    if (!p.IsReady) isReady = false;
                }

                if (isReady) break;
				
                yield return new WaitForSeconds(0.05f);
            }

            // Providers always receive a dictionary, never null.
            if (parameters == null) parameters = new Dictionary<string, object>();
            
            foreach (var p in _instance._providers)
            {
                // For example, mask UNITY|GAME_ANALYTICS is 0x21, and 0x21 & FACEBOOK (0x02) is 0,
                // so Facebook is skipped.
                if ((providersMask & p.Key) == 0) continue;
                p.Value.SendEvent(key, parameters);
            }
        }
        
        #endregion
    }
    
    /// <summary>
    /// Named event keys that convert implicitly to string, so they can be passed straight as a
    /// SendEvent key.
    /// </summary>
    public sealed class CommonEventName
    {
        string _eventName;
        /// <summary>
        /// Private, so only the static fields below create instances.
        /// </summary>
        CommonEventName(string eventName) 
        {
            _eventName = eventName;
        }
        
        public static implicit operator string(CommonEventName e) 
        {
            return e._eventName;
        }

		public static CommonEventName StartGame = new CommonEventName("START_GAME");
		public static CommonEventName EndGame = new CommonEventName("END_GAME");
		public static CommonEventName ShowInterstitial = new CommonEventName("SHOW_INTERSTITIAL");
		public static CommonEventName ShowRewarded = new CommonEventName("SHOW_REWARDED");
		public static CommonEventName BuyProduct = new CommonEventName("BUY_PRODUCT");
		public static CommonEventName InAppTransactionLaunched = new CommonEventName ("IAP_LAUNCHED");
		public static CommonEventName InAppTransactionSucceeded = new CommonEventName ("IAP_SUCCEEDED");
		public static CommonEventName InAppTransactionFailed = new CommonEventName ("IAP_FAILED");
		public static CommonEventName EarnedExperience = new CommonEventName ("EARNED_EXPERIENCE");
		public static CommonEventName EarnedResources = new CommonEventName ("EARNED_RESOURCES");
		public static CommonEventName SpentResources = new CommonEventName ("SPENT_RESOURCES");
    }
}
