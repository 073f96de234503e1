/*
 * Confirmation popup for resetting daily rewards. Show opens it with a fresh promise. Cancel hides
 * it and rejects that promise with "User Cancelled". Reset calls DailyRewardController.Reset and
 * resolves the promise once the response arrives.
 */
using System;
using AlreNor.Services.MetaGame.DailyReward;
using AlreNor.Services.MetaGame.DailyRewards.Model;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Template.DailyReward
{
    public class CustomDailyRewardResetPopupComponent : MonoBehaviour
    {
        public Button CancelButton;
        public Button ResetButton;
        
        private Promise _resetPromise;

        public void Start()
        {
            CancelButton.onClick.AddListener((() =>
            {
                Debug.LogError("CustomDailyRewardResetPopupComponent AddListener `11111");
                gameObject.SetActive(false);
                // Covers Cancel being pressed before any Show, while the field is still null.
                if (_resetPromise != null)
                {
                    _resetPromise.Reject(new Exception("User Cancelled"));
                }
            }));

            ResetButton.onClick.AddListener((() =>
            {
                Debug.LogError("CustomDailyRewardResetPopupComponent AddListener `222222");
                
                // The response itself is not read, since only success matters here. A failed reset
                // keeps the popup open.
                DailyRewardController.Reset()
                    .Then((DailyRewardResetResponse reward) =>
                    {
                        gameObject.SetActive(false);
                        _resetPromise.Resolve();
                    });
            }));
        }

        public IPromise Show()
        {
            _resetPromise = new Promise();
            gameObject.SetActive(true);
            return _resetPromise;
        }
    }
}
