/*
 * Chooser shown when rewards need recovering. Show activates it and returns a promise, and each
 * button opens its own popup. When that popup's promise resolves, the chooser hides and resolves
 * its own promise, so a caller waiting on Show learns that the reset or restore finished. A
 * cancelled popup rejects, which leaves this chooser open with its promise pending.
 */
using AlreNor.Services.GamingCloud;
using AlreNor.Services.MetaGame.DailyReward;
using AlreNor.Services.MetaGame.Shop;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Template.DailyReward
{
    public class CustomDailyRewardResetOrRestoreComponent : MonoBehaviour
    {
        public Button ResetButton;
        public Button RestoreButton;

        private Promise _promise;
        
        public CustomDailyRewardResetPopupComponent ResetPopup;
        public CustomDailyRewardRestorePopupComponent RestorePopup;

        public void Start()
        {

            ResetButton.onClick.AddListener(() =>
            {
                Debug.LogError("CustomDailyRewardResetOrRestoreComponent AddListener 111111");
                
                // Only a resolved popup is handled here, so a rejection from it leaves the chooser
                // visible.
                ResetPopup.Show().Then((() =>
                {
                    Debug.LogError("CustomDailyRewardResetOrRestoreComponent AddListener  222");
                    gameObject.SetActive(false);
                    _promise.Resolve();
                }));
            });

            RestoreButton.onClick.AddListener(() =>
            {
                Debug.LogError("CustomDailyRewardResetOrRestoreComponent AddListener 3333");
                RestorePopup.Show().Then((() =>
                {
                    Debug.LogError("CustomDailyRewardResetOrRestoreComponent AddListener 4444444");
                    gameObject.SetActive(false);
                    _promise.Resolve();
                }));
            });
        }

        public IPromise Show()
        {
            // Each Show replaces the promise that both button handlers resolve.
            _promise = new Promise();

            gameObject.SetActive(true);
            return _promise;
        }
    }
}
