/*
 * Builds the game scene's canvas tree. BuildUi makes the start menu, then calls BuildUpgradeMenu,
 * then fills InGame with the HUD and passes the upgrade menu to EndOfRaceMenus, and ends with the
 * welcome-back screen. EndOfRaceMenus calls Menu twice, once for the finish menu and once for the
 * fall menu, and wires both to one shared challenge popup. The upgrade menu must exist before
 * EndOfRaceMenus runs, because MenuDirector receives it. UiAnim makes the animators of the
 * end-of-race menus and the fall photo run in unscaled time, while the HUD, wallet and upgrade
 * menu use plain Anim.
 */
using System;
using System.Collections.Generic;
using AlreNor.Hub;
using AlreNor.Services.ExternalServices.Ads;
using Challenges;
using EasyUtils;
using FX;
using UI;
using UI.GameOver;
using UI.InGame;
using UI.StartMenu;
using UI.Upgrade;
using UI.WelcomeBack;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityHost;
using static Example.Build;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>
        /// The UI under "Canvas": StartMenu (Start, Hub), UpgradeMenu (wallet, tabs with badges, one page an upgrade),
        /// InGame (the HUD and the end-of-race menus), WelcomeBack.
        /// </summary>
        private static void BuildUi()
        {
            // StartMenu, UpgradeMenu, InGame and WelcomeBack are all parented directly to this one
            // canvas.
            var canvas = CanvasRoot();
            var startMenu = Obj("StartMenu", canvas);
            startMenu.AddComponent<MainMenu>();
            var start = Add<StartMenu>(startMenu);
            ButtonObj("Start", startMenu.transform, start, "StartGame", "Start");
            Label("Race", startMenu.transform).gameObject.AddComponent<CurrentRaceDisplay>();
            // The (Action)null cast picks the ButtonObj overload that takes an Action, since a
            // bare null would also match the overload that takes a target object and a method
            // name; the click is wired below instead.
            var hub = ButtonObj("Hub", startMenu.transform, (Action)null, "Hub");
            // Both hub scenes are passed as SceneField, which converts to its scene name wherever
            // a string is expected; Portrait is also the enum's first value, so this pair only
            // makes the default explicit.
            Add<HubAccessBehaviour>(hub.gameObject, ("Landscape", new SceneField(Example.Build.HubLandscapeScene)),
                ("Portrait", new SceneField(Example.Build.HubPortraitScene)), ("_choosenHub", HUB_CHOOSED.Portrait));
            // This must come after the Add above, because GetComponent returns null until
            // HubAccessBehaviour is on the button.
            Wire(hub.onClick, hub.GetComponent<HubAccessBehaviour>(), "ClickOnButton");
            // These are the same select and unselect colours as the hub scene's tabs, but without
            // the icon colours or text label that HubScene.Tab supplies.
            Add<HUBButton>(hub.gameObject, ("ButtonSelect", Color.white), ("ButtonUnSelect", Color.gray), ("button", hub.GetComponent<Image>()));

            // Built before InGame so that the returned UpgradeMenu can be passed on to
            // MenuDirector in EndOfRaceMenus.
            var upgradeMenu = BuildUpgradeMenu(canvas);

            var inGame = Obj("InGame", canvas);
            // StartMenu receives the InGame object, which is created just above.
            Set(start, ("inGameCanvas", inGame));
            var hud = Obj("Hud", inGame.transform);
            Add<InGameGui>(hud, ("smoothing", 0.1f), ("multiplier", 20f));
            Add<RaceDisplay>(Label("Race", hud.transform).gameObject, ("offset", 1));
            var rank = Label("Rank", hud.transform).gameObject;
            Anim(rank, ("Idle", 1f), ("bump", 0.3f));
            // Bump is linked back to Idle here, but the Time label's timeblink state below gets no
            // such transition.
            Host.AddTransition(rank.GetComponent<Animator>(), "bump", "Idle", null);
            rank.AddComponent<RankIndicator>();
            var progress = Obj("Progress", hud.transform);
            ImageObj("Background", progress.transform, Color.gray);
            // In Unity, fillMethod only takes effect when the Image's type is Filled; the
            // indicator itself sits on the Progress parent, not on the Fill image.
            ImageObj("Fill", progress.transform, Color.cyan).fillMethod = Image.FillMethod.Horizontal;
            progress.AddComponent<RaceProgressIndicator>();
            Label("Speed", hud.transform).gameObject.AddComponent<SpeedIndicator>();
            var time = Label("Time", hud.transform).gameObject;
            Anim(time, ("Idle", 1f), ("timeblink", 1f));
            time.AddComponent<TimeIndicator>();
            // The end-of-race menus are children of InGame, next to the HUD, not of the canvas.
            EndOfRaceMenus(inGame.transform, upgradeMenu);

            var welcome = Obj("WelcomeBack", canvas);
            Label("Title", welcome.transform, "Welcome back!");
            Label("Amount", welcome.transform).gameObject.AddComponent<WelcomeBackAmountDisplay>();
            ButtonObj("WelcomeCollect", welcome.transform, (Action)null, "Collect").gameObject.AddComponent<WelcomeBackCollectButton>();
            var doubled = ButtonObj("WelcomeCollectX2", welcome.transform, (Action)null, "Watch an ad");
            // The price label is created as a child of the ad button, so it moves and hides with
            // that button.
            Add<WelcomeBackRewardedCollectButton>(doubled.gameObject, ("priceText", Label("Price", doubled.transform)));
            Add<WelcomeBackScreen>(welcome, ("minimumHoursBeforeReward", 1f), ("maximumCumulativeHours", 6f));
        }

        /// <summary>UpgradeMenu with its curves (price, effect by level; reward by race), the tutorial on the same
        /// object, the wallet, and a tab (with its badge) and a page per upgrade: level, value, price, buy and free (ad).</summary>
        private static UpgradeMenu BuildUpgradeMenu(Transform canvas)
        {
            var root = Obj("UpgradeMenu", canvas);
            // Of the four states, only hide gets a transition back to Idle.
            var animator = Anim(root, ("Idle", 1f), ("show", 1f), ("hide", 0.5f), ("Start", 0.5f));
            Host.AddTransition(animator, "hide", "Idle", null);
            var wallet = Obj("Wallet", root.transform);
            Anim(wallet, ("Idle", 1f), ("MoneyEarn", 0.5f));
            Host.AddTransition(wallet.GetComponent<Animator>(), "MoneyEarn", "Idle", null);
            Label("Money", wallet.transform).gameObject.AddComponent<MoneyDisplay>();
            // Keyframe(time, value) sets flat tangents, so the price curve eases between keys
            // instead of running linearly. At level 5 it gives (50 + 1000) / 2 = 525, and at level
            // 10 exactly 1000. rewardCurve is linear: at 25 it gives 20 + 25 × 19.6 = 510.
            // minSpeed and maxSpeed (30, 60) match the Speed page's min and max below.
            var menu = Add<UpgradeMenu>(root,
                ("upgradePrice", new AnimationCurve(new Keyframe(0f, 50f), new Keyframe(10f, 1000f), new Keyframe(50f, 20000f))),
                ("upgradeEffect", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(20f, 2f), new Keyframe(50f, 3f))),
                ("rewardCurve", AnimationCurve.Linear(0f, 20f, 50f, 1000f)),
                ("walletAnimator", wallet), ("minSpeed", 30f), ("maxSpeed", 60f), ("moneyRain", Fx("MoneyRain", root.transform, false)));
            // The tutorial trigger and the tab window share one object with UpgradeMenu and its
            // animator.
            root.AddComponent<TutorialTrigger>();
            root.AddComponent<EasyUpgradeWindow>();

            // A single list holding one particle system is shared by every buy and free button on
            // all three pages.
            var upgradeFx = new List<ParticleSystem> { PrefabObj("UpgradeFx").AddComponent<ParticleSystem>() };
            var tabs = Obj("Tabs", root.transform).transform;
            var pages = Obj("Pages", root.transform).transform;
            // Each tuple gives an upgrade, the unit suffix shown after its value, and the min and
            // max passed to its UpgradeValueDisplay.
            foreach (var (upgrade, unit, min, max) in new[]
                     {
                         (UpgradeMenu.Upgrade.Speed, " km/h", 30f, 60f), (UpgradeMenu.Upgrade.Boost, " s", 2f, 6f),
                         (UpgradeMenu.Upgrade.Earning, "x", 1f, 3f)
                     })
            {
                // Only the Speed page gets true for the third argument; the other two pages get
                // false.
                var page = Obj(upgrade + "Page", pages, upgrade == UpgradeMenu.Upgrade.Speed);
                // Object names come from the enum's ToString, so Speed gives "SpeedTab",
                // "SpeedPage", "BuySpeed" and "FreeSpeed".
                var tab = ButtonObj(upgrade + "Tab", tabs, (Action)null, upgrade.ToString());
                Add<EasyUpgradeWindow.Tab>(tab.gameObject, ("page", page));
                var badge = ImageObj("Badge", tab.transform, Color.red);
                Label("Text", badge.transform, "!");
                // Each badge is bound to its own upgrade type, so the three tabs each show their
                // own "!" badge.
                Add<UpgradeNotification>(badge.gameObject, ("type", upgrade));

                Add<CurrentUpgradeLevelDisplay>(Label("Level", page.transform).gameObject, ("upgrade", upgrade));
                Add<UpgradeValueDisplay>(Label("Value", page.transform).gameObject, ("type", upgrade), ("unit", unit), ("min", min), ("max", max));
                var buy = ButtonObj("Buy" + upgrade, page.transform, (Action)null);
                Add<UpgradePriceDisplay>(Label("Price", buy.transform).gameObject, ("upgrade", upgrade));
                Add<UpgradeButton>(buy.gameObject, ("upgrade", upgrade), ("fx", upgradeFx));
                var free = ButtonObj("Free" + upgrade, page.transform, (Action)null, "Free (ad)");
                // The free button shares the same upgradeFx list as the buy button.
                Add<RewardedUpgradeButton>(free.gameObject, ("upgrade", upgrade), ("fx", upgradeFx));
                if (upgrade == UpgradeMenu.Upgrade.Speed)
                {
                    // A fresh UnityEvent is passed in so that RewardedReady already exists when
                    // Wire attaches to it on the next line.
                    var loader = Add<RewardedLoaderBehaviour>(Obj("RewardedLoader", page.transform), ("RewardedReady", new UnityEvent()));
                    // Only Speed's free button is refreshed by this loader; the Boost and Earning
                    // free buttons get no RewardedReady wiring.
                    Wire(loader.RewardedReady, free.GetComponent<RewardedUpgradeButton>(), "RefreshDisplay");
                }
            }
            // The UpgradeMenu component is returned, not its root GameObject; EndOfRaceMenus
            // passes it to MenuDirector.
            return menu;
        }

        /// <summary>MenuDirector with the finish and fall menus (their animators' "Show" calls AnimationTrigger, in real
        /// time as the race ends in slow motion), the leaderboard, the challenge popup and, on a fall, the photo.</summary>
        private static void EndOfRaceMenus(Transform inGame, UpgradeMenu upgradeMenu)
        {
            var menus = Obj("Menus", inGame);
            // Menu gives both menus the same title, earning, collect and restart layout; only the
            // title text differs.
            var finish = Menu("FinishLineMenu", menus.transform, "Finish!");
            var leaderboard = Obj("Leaderboard", finish.transform).transform;
            var labels = new List<Text>();
            // Four labels named "1" to "4" are added in rank order, and MenuDirector receives them
            // in that same list order.
            for (int i = 1; i <= 4; i++)
            {
                labels.Add(Label(i.ToString(), leaderboard));
            }
            Label("Rank", finish.transform).gameObject.AddComponent<RankDisplay>();
            Label("RankOrdinal", finish.transform).gameObject.AddComponent<RankOrdinalDisplay>();
            var fall = Menu("FallMenu", menus.transform, "Wiped out!");
            // Only the fall menu has the photo, so only a fall shows it.
            var photo = RectObj("Photo", fall.transform).gameObject;
            var frame = RectObj("Frame", photo.transform);
            // The frame is fixed at 540 × 400 units.
            frame.sizeDelta = new Vector2(540f, 400f);
            Obj("Picture", frame).AddComponent<RawImage>();
            // UiAnim is used so the photo's show state also plays in real time, like its parent
            // menu.
            UiAnim(photo, ("Hidden", 1f), ("show", 0.5f));
            photo.AddComponent<PhotoScreen>();
            ButtonObj("Share", photo.transform, (Action)null, "Share").gameObject.AddComponent<PhotoSharing>();

            // One popup is parented to Menus rather than to either menu, so FinishLineMenu and
            // FallMenu both reference the same object.
            var popup = Obj("ChallengePopup", menus.transform);
            Label("Title", popup.transform, "Challenge");
            var completed = Label("Completed", popup.transform, "Challenge completed!").gameObject;
            Add<ChallengePopup>(popup, ("completedContent", completed));
            Add<FinishLineMenu>(finish, ("popup", popup));
            Add<FallMenu>(fall, ("popup", popup));
            // MenuDirector is added last, after the leaderboard list is filled and both menus have
            // their components; it gets the finish menu's GameObject as leaderBoardAnimator.
            Add<MenuDirector>(menus, ("leaderBoardLabels", labels), ("upgradeMenu", upgradeMenu), ("leaderBoardAnimator", finish));
        }

        /// <summary>An end-of-race menu: title, earning, Collect, RewardedCollect (amount and bonus) and Restart.</summary>
        private static GameObject Menu(string name, Transform parent, string title)
        {
            var menu = Obj(name, parent);
            // Through UiAnim, Show keeps its real-time length even when Time.timeScale is lowered.
            var animator = UiAnim(menu, ("Show", 1f), ("Idle", 1f));
            Host.AddTransition(animator, "Show", "Idle", null);
            // In the 1-long Show state, the event falls at 0.8, before Show hands over to Idle.
            Host.AddEvent(animator, "Show", 0.8f, "AnimationTrigger");
            Label("Title", menu.transform, title);
            Label("Earning", menu.transform).gameObject.AddComponent<EndOfRaceEarningDisplay>();
            ButtonObj("Collect", menu.transform, (Action)null, "Collect").gameObject.AddComponent<CollectButton>();
            var rewarded = ButtonObj("RewardedCollect", menu.transform, (Action)null);
            // The amount and bonus texts are children of the rewarded button itself.
            Add<RewardedCollectButton>(rewarded.gameObject, ("moneyAmountText", Label("Amount", rewarded.transform)),
                ("moneyBonusText", Label("Bonus", rewarded.transform)));
            ButtonObj("Restart", menu.transform, (Action)null, "Restart").gameObject.AddComponent<RestartButton>();
            return menu;
        }

        /// <summary>
        /// Wraps Anim and sets UnscaledTime, so the animator advances with real time and still
        /// plays when Time.timeScale is slowed or 0.
        /// </summary>
        private static Animator UiAnim(GameObject go, params (string state, float length)[] states)
        {
            var animator = Anim(go, states);
            animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            return animator;
        }
    }
}
