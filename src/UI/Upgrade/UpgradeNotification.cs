/*
 * Shows an upgrade badge while its tab is not open and the player can afford that upgrade,
 * re-checking every frame as well as on RefreshDisplay broadcasts.
 */
using EasyUtils;
using UnityEngine;

namespace UI.Upgrade
{
    public class UpgradeNotification : MonoBehaviour
    {
        [SerializeField]
        private UpgradeMenu.Upgrade type;

        private EasyUpgradeWindow.Tab tab;
        private bool IsShown  { get { return tab.IsShown; } }

        private UpgradeMenu upgradeMenu;

        private void Start()
        {
            tab = GetComponentInParent<EasyUpgradeWindow.Tab>();
            upgradeMenu = GetComponentInParent<UpgradeMenu>();
            RefreshDisplay();
        }

        private void Update()
        {
            RefreshDisplay();
        }

        public void RefreshDisplay()
        {
            var display = !IsShown && upgradeMenu.IsPurchasable(type);
            SetDisplay(display);
        }

        private void SetDisplay(bool display)
        {
            // Toggles the first Image and Text found on this object or its children, inactive ones
            // included, rather than their GameObjects.
            GetComponentInChildren<UnityEngine.UI.Image>(true).enabled = display;
            GetComponentInChildren<UnityEngine.UI.Text>(true).enabled = display;
        }
    }
}
