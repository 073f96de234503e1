/*
 * Writes UpgradeMenu's static Money as formatted currency into the sibling Text on Awake, and
 * again whenever RefreshDisplay is called.
 */
using AlreNor.Services.CustomUserData;
using UE = UnityEngine;
using UnityUI = UnityEngine.UI;

namespace UI.Upgrade
{
    public class MoneyDisplay : UE.MonoBehaviour
    {
        private void Awake()
        {
            RefreshDisplay();
        }

        public void RefreshDisplay()
        {
            float currentMoney = UpgradeMenu.Money;
            GetComponent<UnityUI.Text>().text = MoneyFormatter.Format(currentMoney);
        }

    }
}
