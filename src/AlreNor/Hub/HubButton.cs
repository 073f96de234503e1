/*
 * Tints a hub tab button to show whether it is selected; HubPageController calls SetValue on each
 * button, passing true only for the current page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Hub
{
    public class HUBButton : MonoBehaviour
    {
        [SerializeField]
        private Color ButtonSelect;

        [SerializeField]
        private Color ButtonUnSelect;

        [SerializeField]
        private Color IconSelect;

        [SerializeField]
        private Color IconUnSelect;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Image button;

        [SerializeField]
        private Text text;

        public void SetValue(bool val)
        {
            // Each of the three parts is optional and skipped when unassigned; the label reuses
            // the icon colors instead of having its own.
            if (button != null)
            {
                button.color = !val ? ButtonUnSelect : ButtonSelect;
            }

            if (icon != null)
            {
                icon.color = !val ? IconUnSelect : IconSelect;
            }

            if (text != null)
            {
                text.color = !val ? IconUnSelect : IconSelect;
            }
        }
    }
}
