/*
 * Drives the hub's tabbed pages: once the SDK is ready it initialises every page, then keeps only
 * the current page active and highlights the button at the same list position. The current index
 * is static, so it outlives this object, and stack tells Close whether to return to page 0 or
 * close the hub.
 */
using System.Collections.Generic;
using AlreNor.Services.DevTools.Language;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Template;
using UnityEngine;

namespace AlreNor.Hub
{
    public class HubPageController : MonoBehaviour
    {
        public static int IndexPage = 0;

        [SerializeField]
        private SceneController Controller;

        [SerializeField]
        private List<AbstractPage> pages;

        [SerializeField]
        private List<HUBButton> buttons;

        [SerializeField]
        private GameObject Loader;


        private int stack = 0;


        private void Start()
        {
            AnalyticsCenter.SendEvent("HUB_OPEN");

            Loader.SetActive(true);
            LocalizedTranslate.Init();
            SDK.Init().Then(
                res =>
                {
                    // The SDK callback may arrive after this object was destroyed; Unity's bool
                    // check on a destroyed object returns false, so nothing runs.
                    if (!this)
                        return;
                    foreach (var page in pages)
                        page.Init(this);
                    // A non-zero page left from an earlier visit is reset to 0; when it is already
                    // 0, SwitchPage would return early, so the hub is refreshed directly.
                    if (IndexPage != 0)
                        SwitchPage(0);
                    else
                        UpdateHUB();
                });
        }


        void UpdateHUB()
        {
            UpdatePage();
            UpdateButtons();
        }

        public void SwitchPage(int i)
        {
            if (IndexPage == i)
                return;

            IndexPage = i;
            // Pages 2 and 3 count as one level deep: Close from them goes back to page 0 rather
            // than closing the hub.
            stack = i == 2 || i == 3 ? 1 : 0;
            UpdateHUB();
        }


        void UpdateButtons()
        {
            for (var i = 0; i < buttons.Count; i++)
                buttons[i].SetValue(i == IndexPage);
        }

        void UpdatePage()
        {
            // OnDisplay runs before the page is activated and OnClose after it is deactivated;
            // pages already inactive are left alone.
            for (var i = 0; i < pages.Count; i++)
                if (i == IndexPage)
                {
                    pages[i].OnDisplay();
                    pages[i].gameObject.SetActive(true);
                    AnalyticsCenter.SendEvent("HUB_SHOWPAGE", new Dictionary<string, object> {{"PAGE_NAME", pages[i].Name}});
                }
                else if (pages[i].gameObject.activeInHierarchy)
                {
                    pages[i].gameObject.SetActive(false);
                    pages[i].OnClose();
                }
        }

        public void Close()
        {
            if (stack >= 1)
            {
                stack--;
                SwitchPage(0);
            }
            else
            {
                if (Controller == null)
                    return;

                AnalyticsCenter.SendEvent("HUB_CLOSE");

                Controller.Close(); 
            }
        }
    }
}
