using UnityEngine;
using UnityEngine.UI;

namespace EasyUtils
{
    /// <summary>
    /// A window of tabs that shows one tab's page at a time: the first tab whose page is active at
    /// start, else the first tab; clicking a tab shows its page.
    /// </summary>
    public class EasyUpgradeWindow : MonoBehaviour
    {
        private void Start()
        {
            Tab[] tabs = GetComponentsInChildren<Tab>(true);
            if (tabs.Length > 0)
            {
                Show(System.Array.Find(tabs, t => t.IsShown) ?? tabs[0]);
            }
        }

        private void Show(Tab shown)
        {
            foreach (Tab tab in GetComponentsInChildren<Tab>(true))
            {
                tab.page.SetActive(tab == shown);
            }
        }

        public class Tab : MonoBehaviour
        {
            [SerializeField]
            internal GameObject page;

            public bool IsShown
            {
                get { return page.activeSelf; }
            }

            private void Awake()
            {
                Button button = GetComponent<Button>();
                if (button != null)
                {
                    button.onClick.AddListener(() => GetComponentInParent<EasyUpgradeWindow>().Show(this));
                }
            }
        }
    }
}
