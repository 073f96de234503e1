/*
 * Builds a hub scene. Build creates a SceneController, the three pages, a HubPageController
 * holding those pages and two tab buttons, and then the click listeners. The listeners are added
 * after the controller because their lambdas capture it. The order of the pages list fixes the
 * SwitchPage indices: Home 0, Apps 1, Settings 2. Settings has no tab and is reached from Home's
 * button. Apps returns its loader through an out parameter, so the page and the controller share
 * one loader object.
 */
using System.Collections.Generic;
using AlreNor.Hub;
using AlreNor.Services.MetaGame.CrossPromotion;
using AlreNor.Services.MetaGame.HubApps;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// A hub page that shows only its own objects (the first commit's only page class is AppsPage).
    /// </summary>
    public class TextPage : AbstractPage
    {
        /// <summary>
        /// Empty until Build sets it through Set; Name returns it unchanged.
        /// </summary>
        [SerializeField]
        private string pageName;

        public override string Name => pageName;
    }

    /// <summary>
    /// The hub scenes (portrait and landscape): HubPageController with its pages Home (0), Apps (1) and the nested
    /// Settings (2), the tab buttons, the close button and the SceneController.
    /// </summary>
    public static class HubScene
    {
        /// <summary>
        /// Within this method the landscape flag only changes the title text.
        /// </summary>
        public static void Build(bool landscape)
        {
            var sceneController = Add<SceneController>(Obj("SceneController"));
            var canvas = CanvasRoot();
            Label("Title", canvas, landscape ? "Hub (landscape)" : "Hub");
            var pages = Obj("Pages", canvas).transform;
            var home = Page<TextPage>("Home", pages);
            // The loader created inside Apps comes back here and is handed to the controller as
            // well.
            var apps = Apps(pages, out var loader);
            var settings = Page<TextPage>("Settings", pages);
            Label("Text", settings.transform, "Settings");
            Set(home, ("pageName", "Home"));
            Set(settings, ("pageName", "Settings"));

            var tabs = Obj("Tabs", canvas).transform;
            // Tab is called for Home first and then Apps, which gives the tabs child order 0 and 1
            // that the listeners below rely on.
            var controller = Add<HubPageController>(Obj("HubPageController"),
                ("Controller", sceneController), ("Loader", loader),
                ("pages", new List<AbstractPage> { home, apps, settings }),
                ("buttons", new List<HUBButton> { Tab("Home", tabs), Tab("Apps", tabs) }));
            Label("Text", home.transform, "Welcome to the hub");
            // Index 2 is Settings, the third entry in the pages list.
            ButtonObj("OpenSettings", home.transform, () => controller.SwitchPage(2), "Settings");
            // GetChild(0) and GetChild(1) assume the two Tab buttons are the only children of
            // Tabs, in creation order.
            tabs.GetChild(0).GetComponent<Button>().onClick.AddListener(() => controller.SwitchPage(0));
            tabs.GetChild(1).GetComponent<Button>().onClick.AddListener(() => controller.SwitchPage(1));
            ButtonObj("Close", canvas, controller.Close, "X");
        }

        /// <summary>
        /// Creates the page object with false as the third argument, the same value Apps uses for
        /// its page, and adds the page component.
        /// </summary>
        private static T Page<T>(string name, Transform parent) where T : AbstractPage => Add<T>(Obj(name, parent, false));

        private static HUBButton Tab(string name, Transform parent)
        {
            var button = ButtonObj(name, parent);
            return Add<HUBButton>(button.gameObject,
                ("ButtonSelect", Color.white), ("ButtonUnSelect", Color.gray), ("IconSelect", Color.black), ("IconUnSelect", Color.white),
                ("button", button.GetComponent<Image>()), ("text", Label("Text", button.transform, name)));
        }

        /// <summary>The apps page: its loader (shared with the controller), feature image, and the list filled from the app line prefab.</summary>
        private static AppsPage Apps(Transform pages, out GameObject loader)
        {
            // Like the other pages, this page is created with false; its Container is too.
            var page = Obj("Apps", pages, false);
            loader = Label("Loader", page.transform, "Loading...").gameObject;
            var feature = ImageObj("Feature", page.transform);
            var container = Obj("Container", page.transform, false);
            var list = RectObj("AppList", container.transform);
            var grid = list.gameObject.AddComponent<GridLayoutGroup>();
            // With 200 × 240 cells and 20 spacing, three columns span 3 × 200 + 2 × 20 = 640
            // units.
            grid.cellSize = new Vector2(200f, 240f);
            grid.spacing = new Vector2(20f, 20f);

            var line = PrefabObj("AppLine");
            // AppsPage is given the AppLineBehaviour component as AppIconPrefab, not the line's
            // GameObject.
            var lineBehaviour = Add<AppLineBehaviour>(line,
                ("Icon", ImageObj("Icon", line.transform)), ("Name", Label("Name", line.transform)));
            // FeatureImage is a CrossPromotionBehaviour placed on the feature image object itself,
            // with that same Image as its target.
            return Add<AppsPage>(page,
                ("Loader", loader), ("AppIconPrefab", lineBehaviour), ("AppList", list), ("AppContainer", container),
                ("FeatureImage", Add<CrossPromotionBehaviour>(feature.gameObject, ("Image", feature))));
        }
    }
}
