/*
 * Rewarded-ad collect button: it is given double the base reward, shows a rewarded ad on click and
 * credits the full amount if the ad yields a token, otherwise half, then notifies the screen above
 * through OnCollected.
 */
using FX;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.Security;
using UI.Upgrade;
using UnityEngine;
using UnityEngine.UI;

namespace UI.WelcomeBack
{
    public class WelcomeBackRewardedCollectButton : MonoBehaviour
    {
        private int amount;

        [SerializeField]
        private Text priceText;

        public void SetReward(int reward, UpgradeMenu upgradeMenu)
        {
            amount = reward;
            GetComponent<Button>().onClick.AddListener(() =>
            {
                Debug.LogError("WelcomeBackRewardedCollectButton AddListener");
                OnClicked(upgradeMenu);
            });
            priceText.text = MoneyFormatter.Format(reward);
        }

        private void OnClicked(UpgradeMenu upgradeMenu)
        {
            Debug.LogError("WelcomeBackRewardedCollectButton OnClicked");
            // Disabled at once so another tap cannot start a second ad while the first is pending.
            GetComponent<Button>().interactable = false;
            var promise = AdsCenter
                .Instance
                .DisplayRewarded();
            promise.Then(token => OnAdSeen(token, upgradeMenu));
            // On rejection the player still gets half the amount, which equals the base reward,
            // and the screen closes: it is handled as a null token.
            promise.Catch(exception => OnAdSeen(null, upgradeMenu));
            // The haptic pulse fires on the click itself, not after the ad finishes.
            Haptic.Heavy();
        }

        private void OnAdSeen(ActionToken token, UpgradeMenu upgradeMenu)
        {
            if (token == null)
                OnAdFailed(upgradeMenu);
            else
                upgradeMenu.Collect(amount);
            SendMessageUpwards("OnCollected");
        }

        private void OnAdFailed(UpgradeMenu upgradeMenu)
        {
            // Half is truncated: an amount of 301 credits 150.
            upgradeMenu.Collect((int) (amount / 2f));
        }
    }
}
