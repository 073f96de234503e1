using AlreNor.Services.MetaGame.DailyReward;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Template.DailyReward
{
    /// <summary>
    /// Popup that claims every pending daily reward at once and tells the caller when that is done.
    /// </summary>
    public class CustomDailyRewardClaimAllPopupComponent : MonoBehaviour
    {
        public Button ClaimAllButton;

        private Promise _claimAllPromise;

        public void Start()
        {
            // The listener is added once, and each click resolves whichever promise the latest
            // Show created.
            ClaimAllButton.onClick.AddListener(() =>
            {
                Debug.LogError("CustomDailyRewardClaimAllPopupComponent AddListener");
                DailyRewardController.ClaimAll().Then(products =>
                {
                    gameObject.SetActive(false);
                    _claimAllPromise.Resolve();
                });
                
                
            });
        }

        /// <summary>
        /// Each call replaces the promise, so only the newest caller is resolved.
        /// </summary>
        public IPromise Show()
        {
            _claimAllPromise = new Promise();
            gameObject.SetActive(true);
            return _claimAllPromise;
        }
    }
}
