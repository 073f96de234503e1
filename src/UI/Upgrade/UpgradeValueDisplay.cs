/*
 * Shows an upgrade's effect as text by mapping its level linearly onto min..max.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Upgrade
{
    public class UpgradeValueDisplay : MonoBehaviour
    {
        [SerializeField]
        private UpgradeMenu.Upgrade type;

        [SerializeField]
        private string unit;

        [SerializeField]
        private float min;

        [SerializeField]
        private float max;

        private void Awake()
        {
            RefreshDisplay();
        }

        public void RefreshDisplay()
        {
            // Level 50 maps to max: level 10 with min 20 and max 40 gives 24.0 followed by the
            // unit, and levels above 50 go past max.
            var level = GetComponentInParent<UpgradeMenu>().GetUpgradeLevel(type) / 50f;
            GetComponent<Text>().text = string.Format("{0:F1}{1}", level * (max - min) + min, unit);
            Debug.LogError("UpgradeValueDisplay RefreshDisplay text = " + GetComponent<Text>().text);
        }
    }
}
