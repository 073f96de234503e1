/*
 * Fills the hub's Apps page: once the cross-promotion feature image stops loading, it fetches the
 * other apps on the main thread, adds one line per app under the list, grows the list to fit its
 * rows, then shows the container and hides the loader.
 */
using System.Collections;
using System.Collections.Generic;
using AlreNor.Services.DevTools;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.MetaGame.CrossPromotion;
using AlreNor.Services.MetaGame.HubApps;
using AlreNor.Tools.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Hub
{
    public class AppsPage : AbstractPage
    {
        public override string Name
        {
            get { return "Apps"; }
        }

        [SerializeField]
        private AppLineBehaviour AppIconPrefab;

        [SerializeField]
        private RectTransform AppList;

        [SerializeField]
        private GameObject AppContainer;

        [SerializeField]
        private CrossPromotionBehaviour FeatureImage;

        protected override void AfterInit()
        {
            Sequence.Create().AddAction(WaitForFeature()).AddAction(() =>
            {
                Canvas.ForceUpdateCanvases();
                GlobalAppManager.GetOtherApps().ThenInMainThread(list =>
                {
                    foreach (var model in list)
                    {
                        var appline = Instantiate(AppIconPrefab, Vector3.zero, Quaternion.identity, AppList);
                        appline.Init(model);
                        // Instantiate placed the line at world origin; these reset it relative to
                        // the list so the grid alone positions it.
                        appline.transform.localPosition = Vector3.zero;
                        appline.transform.localRotation = Quaternion.identity;
                    }

                    var grid = AppList.GetComponent<GridLayoutGroup>();
                    var value = AppList.sizeDelta;
                    // Rows are counted at three apps each: 7 apps give 3 rows, so with cell height
                    // 200, spacing 20 and top padding 10 the height grows by 600 + 40 + 10 = 650;
                    // an empty list gives 0 rows and adds padding.top minus spacing.y.
                    var count = Mathf.CeilToInt(list.Count / 3.0f);
                    value.y += grid.cellSize.y * count + grid.spacing.y * (count - 1) + grid.padding.top;
                    AppList.sizeDelta = value;

                    AppContainer.SetActive(true);
                    Canvas.ForceUpdateCanvases();
                    Loader.SetActive(false);
                }).Catch(
                    err =>
                    {
                        // On failure the error is only logged, so the container stays hidden and
                        // the loader stays on.
                        Debug.LogError(err);
                    });
            }).Run();
        }

        IEnumerator WaitForFeature()
        {
            var wait = new WaitForSeconds(0.1f);
            while (FeatureImage.IsLoading)
                yield return wait;
        }
    }
}
