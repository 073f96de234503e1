/*
 * Grants an upgrade for free after a rewarded ad; the button is interactable only while an ad is
 * ready and no request is pending, rechecked every frame. A click asks AdsCenter for a rewarded
 * ad. A non-null token buys the upgrade with forFree set, spawns effects on the player, notifies
 * the player and its ancestors, and plays a heavy haptic. A failed or tokenless ad only clears the
 * pending flag so the button works again.
 */
using Gameplay.Player;
using AlreNor.Services.ExternalServices.Ads;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Upgrade
{
    public class RewardedUpgradeButton : MonoBehaviour
    {
        [SerializeField]
        private UpgradeMenu.Upgrade upgrade;

        private Button button;

        private bool isClicked;
        [SerializeField]
        private System.Collections.Generic.List<UnityEngine.ParticleSystem> fx = new System.Collections.Generic.List<UnityEngine.ParticleSystem>();

        private void Start()
        {
            button = GetComponent<Button>();
            RefreshDisplay();
            // The listener is added in Start, after button is assigned, which Update also needs;
            // Unity runs Start before the first Update.
            button.onClick.AddListener(OnRewardedClicked);

        }

        private void Update()
        {
            RefreshDisplay();
        }

        private void OnRewardedClicked()
        {
            Debug.LogError("WelcomeBackCollectButton OnRewardedClicked");
            // Blocks further clicks until the ad promise settles.
            isClicked = true;

            var promise = AdsCenter.Instance.DisplayRewarded();
            // Then and Catch are attached separately, and OnAdSeen treats a null token the same as
            // a failure.
            promise.Then(token => { OnAdSeen(token); });
            promise.Catch(exception => { OnAdFailed(); });
        }

        private void OnAdFailed()
        {
            isClicked = false;
            RefreshDisplay();
        }
        
        [ContextMenu("Refresh")]
        public void RefreshDisplay()
        {
            button.interactable = IsRewardedReady() && !isClicked;
        }

        private void OnAdSeen(AlreNor.Services.Security.ActionToken token)
        {
            isClicked = false;
            if (token != null)
            {
                OnPurchased(true);
            }
            else
            {
                OnAdFailed();
            }
        }

        private void OnPurchased(bool forFree = false)
        {
            isClicked = false;
            GetComponentInParent<UpgradeMenu>().PurchaseUpgrade(upgrade, forFree);
            var player = Snowboarder.FindPlayer();
            SpawnFx(player);
            player.OnUpgrade();
            // SendMessageUpwards calls OnMoneyChanged on this object and its ancestors, where
            // listeners such as TutorialTrigger react.
            gameObject.SendMessageUpwards("OnMoneyChanged");
            FX.Haptic.Heavy();
        }

        private static bool IsRewardedReady()
        {
            // Reports false instead of throwing when no AdsCenter instance exists.
            return AdsCenter.Instance != null && AdsCenter.Instance.IsRewardedReady;
            
        }

        private void SpawnFx(Snowboarder player)
        {
            foreach (var systemPrefab in fx)
            {
                // Each prefab is cloned as a child of the player so the effect follows it, then
                // activated in case the prefab itself is inactive.
                var p = Instantiate(systemPrefab, player.transform);
                p.gameObject.SetActive(true);
            }
        }
    }
}
