/*
 * Popup offering to restore missed rewards with one of up to four currencies. Start wires Cancel,
 * which hides the popup and rejects the pending promise. It then reads the selected application's
 * daily_reward restore_price config and activates only the buttons whose currency is marked
 * active. Clicking one of them calls DailyRewardController.Restore with that currency and resolves
 * the promise from Show once the call succeeds.
 */
using System;
using System.Collections.Generic;
using AlreNor.Services.GamingCloud;
using AlreNor.Services.MetaGame.DailyReward;
using AlreNor.Services.MetaGame.Shop;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Template.DailyReward
{
    public class CustomDailyRewardRestorePopupComponent : MonoBehaviour
    {
        public Button CancelButton;
        public Button CoinsButton;
        public Button PremiumCurrencyButton;
        public Button SoftCurrencyButton;
        public Button IAPButton;

        private Promise _restorePromise;
        
        public void Start()
        {
            CancelButton.onClick.AddListener((() =>
            {
                Debug.LogError("CustomDailyRewardRestorePopupComponent AddListener `11111");
                gameObject.SetActive(false);
                if (_restorePromise != null)
                {
                    _restorePromise.Reject(new Exception("User Cancelled"));
                }
            }));
            
            // The currency buttons are activated and wired only after the selected application has
            // loaded, not during Start itself.
            ApplicationController.GetSelectedApplication().Then(app =>
            {
                Dictionary<Button, CURRENCY> buttonCurrencyPairs = new Dictionary<Button, CURRENCY>();

                // Expects restore_price to hold coins, premium_currency, soft_currency and iap
                // entries, each with an active flag.
                var restorePrice = app.ModulesConfig["daily_reward"]["restore_price"].AsObject;

                if(restorePrice["coins"]["active"].AsBool)
                {
                    buttonCurrencyPairs.Add(CoinsButton, CURRENCY.COINS);
                }

                if(restorePrice["premium_currency"]["active"].AsBool)
                {
                    buttonCurrencyPairs.Add(PremiumCurrencyButton, CURRENCY.PREMIUM);
                }

                if(restorePrice["soft_currency"]["active"].AsBool)
                {
                    buttonCurrencyPairs.Add(SoftCurrencyButton, CURRENCY.SOFT);
                }

                if(restorePrice["iap"]["active"].AsBool)
                {
                    buttonCurrencyPairs.Add(IAPButton, CURRENCY.IAP);
                }

                // The dictionary pairs each button with its currency so one loop can wire them
                // all. Buttons for inactive currencies are left as they were in the scene.
                foreach (var entry in buttonCurrencyPairs)
                {
                    entry.Key.gameObject.SetActive(true);
                    entry.Key.onClick.AddListener(() => 
                    {
                        DailyRewardController.Restore(entry.Value).Then(reward =>
                        {
                            this.gameObject.SetActive(false);
                            _restorePromise.Resolve();
                        });
                    });
                }
            });
        }

        public IPromise Show()
        {
            _restorePromise = new Promise();

            gameObject.SetActive(true);
            return _restorePromise;
        }
    }
}
