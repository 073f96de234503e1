/*
 * On Awake, writes the parent UpgradeMenu's level for the chosen upgrade into the sibling Text
 * plus one, so stored level 0 reads LVL 1, and logs the result. The text is set only in Awake.
 */
using UE = UnityEngine;
using UnityUI = UnityEngine.UI;

namespace UI.Upgrade
{
    public class CurrentUpgradeLevelDisplay : UE.MonoBehaviour
    {
        [UE.SerializeField]
        private UpgradeMenu.Upgrade upgrade;

        private void Awake()
        {
            RefreshDisplay();
        }

        private void RefreshDisplay()
        {
            var level = GetComponentInParent<UpgradeMenu>().GetUpgradeLevel(upgrade);
            GetComponent<UnityUI.Text>().text = string.Format("LVL {0}", level + 1);
            
            UE.Debug.LogError("CurrentUpgradeLevelDisplay RefreshDisplay Text = " + GetComponent<UnityUI.Text>().text);
        }
    }
}
