/*
 * Writes the next-level price of one upgrade into its Text on Awake and again whenever UpgradeMenu
 * broadcasts RefreshDisplay, which reaches this private method.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Upgrade
{
    public class UpgradePriceDisplay : MonoBehaviour
    {
        [SerializeField]
        private UpgradeMenu.Upgrade upgrade;

        private void Awake()
        {
            RefreshDisplay();
        }

        private void RefreshDisplay()
        {
            var price = GetComponentInParent<UpgradeMenu>().GetUpgradePrice(upgrade);
            GetComponent<Text>().text = MoneyFormatter.Format(price);
        }
    }
}
