/*
 * Buys an upgrade with money through the parent UpgradeMenu. Each frame the button is enabled only
 * while IsPurchasable holds. A click purchases the upgrade, spawns the effect prefabs under the
 * player, calls the player's OnUpgrade, sends OnMoneyChanged upwards and plays a heavy haptic.
 */
using System.Collections.Generic;
using Gameplay.Player;
using UE = UnityEngine;
using UnityUI = UnityEngine.UI;

namespace UI.Upgrade
{
    public class UpgradeButton : UE.MonoBehaviour
    {
        [UE.SerializeField]
        private UpgradeMenu.Upgrade upgrade;

        private UpgradeMenu upgradeMenu;

        private UnityUI.Button button;
        [UE.SerializeField]
        private System.Collections.Generic.List<UE.ParticleSystem> fx = new List<UE.ParticleSystem>();

        private void Start()
        {
            button = GetComponent<UnityUI.Button>();
            upgradeMenu = GetComponentInParent<UpgradeMenu>();
            RefreshDisplay();
            button.onClick.AddListener(OnButtonClicked);
        }

        private void Update()
        {
            RefreshDisplay();
        }

        [UE.ContextMenu("Refresh")]
        public void RefreshDisplay()
        {
            // Rechecked every frame, so the button follows money and level changes without an
            // explicit refresh.
            button.interactable = upgradeMenu.IsPurchasable(upgrade);
        }

        private void OnButtonClicked()
        {
            UE.Debug.LogError("UpgradeButton ButtonClicked");
            OnPurchased();
        }

        private void OnPurchased(bool forFree = false)
        {
            // The click path never sets forFree, so it stays false here.
            GetComponentInParent<UpgradeMenu>().PurchaseUpgrade(upgrade, forFree);
            var player = Snowboarder.FindPlayer();
            SpawnFx(player);
            player.OnUpgrade();
            gameObject.SendMessageUpwards("OnMoneyChanged");
            FX.Haptic.Heavy();
        }

        private void SpawnFx(Snowboarder player)
        {
            foreach (var systemPrefab in fx)
            {
                // Clones each prefab under the player transform so it follows the rider, then
                // activates it.
                var p = UE.Object.Instantiate(systemPrefab, player.transform);
                p.gameObject.SetActive(true);
            }
        }
    }
}
