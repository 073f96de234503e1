/*
 * Builds the AdsTest scene from the Build helpers: the provider object, then a canvas with a
 * title, two gray lamps, a DebugMessage label and an empty Popups parent. The AdsTest component
 * gets those objects, plus the consent popup and loading screen prefabs and the parents their
 * copies go under, through its serialized field names. The four buttons call AdsTest's methods
 * through runtime listeners, which fits objects that live in the scene and are never copied.
 */
using AlreNor.Services.ExternalServices.Ads;
using UI;
using UnityEngine;
using UnityHost;
using static Example.Build;

namespace Example
{
    /// <summary>The AdsTest scene: MoPubProvider with an active phone profile, AdsTest with its lamps and buttons,
    /// the consent popup prefab and the loading screen prefab.</summary>
    public static class AdsTestScene
    {
        public static void Build()
        {
            // GameScene also calls this helper, so the Game scene gets the same provider setup.
            AddMoPubProvider();
            var canvas = CanvasRoot();
            Label("Title", canvas, "Ads test");
            var rewardedLamp = ImageObj("RewardedLamp", canvas, Color.gray);
            var interstitialLamp = ImageObj("InterstitialLamp", canvas, Color.gray);
            Add<DebugMessage>(Label("DebugMessage", canvas).gameObject);
            var popups = Obj("Popups", canvas).transform;

            // Host.Set finds fields by name, so these strings must match AdsTest's fields exactly;
            // the canvas also serves as the loading screen's parent.
            var test = Add<AdsTest>(Obj("AdsTest"),
                ("RewardedReady", rewardedLamp), ("InterstitialReady", interstitialLamp),
                ("customPopUp", ConsentPopupPrefab()), ("canvasPopUp", popups),
                ("CustomLoadingScreen", LoadingScreenPrefab()), ("CustomLoadingScreenParent", canvas));
            var buttons = Obj("Buttons", canvas).transform;
            ButtonObj("Rewarded", buttons, test.DisplayRewarded, "Rewarded");
            // DisplayIntertitial is spelt as AdsTest spells it.
            ButtonObj("Interstitial", buttons, test.DisplayIntertitial, "Interstitial");
            ButtonObj("Banner", buttons, test.DisplayBanner, "Banner");
            ButtonObj("Consent", buttons, test.DisplayGDPRPopUp, "Consent popup");
        }

        /// <summary>The ad network's front, with both Android profiles active (the device type picks one).</summary>
        public static MoPubProvider AddMoPubProvider()
        {
            // Profile runs once per field, so the phone and tablet profiles are separate
            // instances.
            return Add<MoPubProvider>(Obj("MoPubProvider"), ("androidPhone", Profile()), ("androidTablet", Profile()));
        }

        private static MoPubPlateformIds Profile()
        {
            var ids = new MoPubPlateformIds();
            // isActive is set by name through Host.Set rather than by a property.
            Host.Set(ids, "isActive", true);
            return ids;
        }

        /// <summary>GDPRPopup wires its own buttons in Awake, from the fields set here (remapped to the copy's buttons).</summary>
        private static GDPRPopup ConsentPopupPrefab()
        {
            var root = PrefabObj("GDPRPopup");
            ImageObj("Background", root.transform, new Color(0f, 0f, 0f, 0.8f));
            Label("Message", root.transform, "We use your data to show you ads. Do you agree?");
            // Open, listed first, is the default state; Close lasts 0.5 s.
            var animator = Anim(root, ("Open", 0.3f), ("Close", 0.5f));
            // Close can be entered from any state once the Close condition is set.
            Host.AddTransition(animator, "Any", "Close", "Close");
            return Add<GDPRPopup>(root,
                ("AcceptButton", ButtonObj("Accept", root.transform, text: "Accept")),
                ("RejectButton", ButtonObj("Reject", root.transform, text: "Reject")),
                ("CloseButton", ButtonObj("Close", root.transform, text: "X")),
                ("PrivacyButton", ButtonObj("Privacy", root.transform, text: "Privacy policy")),
                ("Animator", animator));
        }

        /// <summary>
        /// Returned as a bare GameObject with no script; only its children give it content.
        /// </summary>
        private static GameObject LoadingScreenPrefab()
        {
            var root = PrefabObj("LoadingScreen");
            ImageObj("Background", root.transform, new Color(0f, 0f, 0f, 0.8f));
            Label("Text", root.transform, "Loading...");
            return root;
        }
    }
}
