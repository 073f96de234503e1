/*
 * Popup whose Show returns a promise that resolves once ClaimAll succeeds and the popup has hidden
 * itself. A failed claim leaves the popup open, the button re-enabled and the promise pending.
 */
using AlreNor.Services.MetaGame.DailyReward;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Template.DailyReward
{
    public class CustomDailyRewardClaimAllPopupComponent : MonoBehaviour
    {
        public Button ClaimAllButton;

        private Promise _claimAllPromise;

        public void Start()
        {
            ClaimAllButton.onClick.AddListener(() =>
            {
                Debug.LogError("CustomDailyRewardClaimAllPopupComponent AddListener");
                // One request at a time: the button is back for a retry after a failure, or
                // at the next Show.
                ClaimAllButton.interactable = false;
                DailyRewardController.ClaimAll().Then(products =>
                {
                    gameObject.SetActive(false);
                    _claimAllPromise.Resolve();
                }).Catch(error => ClaimAllButton.interactable = true);
                
                
            });
        }

        public IPromise Show()
        {
            // Each Show replaces this promise, and the click listener resolves whichever one the
            // latest Show created. Show must therefore run before a successful click.
            _claimAllPromise = new Promise();
            ClaimAllButton.interactable = true;
            gameObject.SetActive(true);
            return _claimAllPromise;
        }
    }
}
