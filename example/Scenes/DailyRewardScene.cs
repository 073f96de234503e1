/*
 * Builds the DailyReward scene: a canvas with a title, an empty Rewards object that takes the
 * container component, and four popups that Popup creates inactive with a dark background and a
 * message. Each popup's buttons are created under it and set into its component's fields by name.
 * Everything is built before whatever refers to it: reset and restore before the reset-or-restore
 * panel that holds both, and all of them before the container, which takes the row prefab, that
 * panel and the claim-all popup.
 */
using AlreNor.Template.DailyReward;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The DailyReward scene: the container (rows "Canvas/Rewards/Day N" from the row prefab), the claim-all popup,
    /// the reset-or-restore panel and its reset and restore popups (all hidden until shown).
    /// </summary>
    public static class DailyRewardScene
    {
        public static void Build()
        {
            var canvas = CanvasRoot();
            Label("Title", canvas, "Daily rewards");
            var rewards = Obj("Rewards", canvas);

            var claimAll = Popup<CustomDailyRewardClaimAllPopupComponent>("ClaimAllPopup", canvas, "Rewards are waiting for you");
            Set(claimAll, ("ClaimAllButton", ButtonObj("ClaimAll", claimAll.transform, text: "Claim all")));

            var reset = Popup<CustomDailyRewardResetPopupComponent>("ResetPopup", canvas, "Start the streak again from day 1?");
            Set(reset, ("CancelButton", ButtonObj("CancelReset", reset.transform, text: "Cancel")),
                ("ResetButton", ButtonObj("ConfirmReset", reset.transform, text: "Reset")));

            var restore = Popup<CustomDailyRewardRestorePopupComponent>("RestorePopup", canvas, "Restore the streak with");
            // Only Cancel starts visible; Hidden deactivates the four payment buttons.
            Set(restore, ("CancelButton", ButtonObj("CancelRestore", restore.transform, text: "Cancel")),
                ("CoinsButton", Hidden(ButtonObj("Coins", restore.transform, text: "Coins"))),
                ("PremiumCurrencyButton", Hidden(ButtonObj("PremiumCurrency", restore.transform, text: "Gems"))),
                ("SoftCurrencyButton", Hidden(ButtonObj("SoftCurrency", restore.transform, text: "Tickets"))),
                ("IAPButton", Hidden(ButtonObj("IAP", restore.transform, text: "Buy"))));

            var resetOrRestore = Popup<CustomDailyRewardResetOrRestoreComponent>("ResetOrRestore", canvas, "You missed days");
            Set(resetOrRestore, ("ResetButton", ButtonObj("Reset", resetOrRestore.transform, text: "Reset")),
                ("RestoreButton", ButtonObj("Restore", resetOrRestore.transform, text: "Restore")),
                ("ResetPopup", reset), ("RestorePopup", restore));

            Add<CustomDailyRewardsContainerComponent>(rewards,
                ("RowPrefab", RowPrefab()), ("ResetOrRestoreContainer", resetOrRestore), ("ClaimAllPopup", claimAll));
        }

        /// <summary>
        /// T is added after the background and message exist, on an object that is already
        /// inactive, so the whole popup stays hidden until something activates it.
        /// </summary>
        private static T Popup<T>(string name, Transform parent, string message) where T : Component
        {
            var popup = Obj(name, parent, false);
            ImageObj("Background", popup.transform, new Color(0f, 0f, 0f, 0.8f));
            Label("Message", popup.transform, message);
            return Add<T>(popup);
        }

        /// <summary>
        /// Returns the same button so the call can sit inside a field tuple.
        /// </summary>
        private static Button Hidden(Button button)
        {
            button.gameObject.SetActive(false);
            return button;
        }

        /// <summary>One row: background image (DailyRewardRow), day, name, icon and claim button.</summary>
        private static CustomDailyRewardComponent RowPrefab()
        {
            // A prefab asset outside the scene; the row's own GameObject is also handed to the
            // component as DailyRewardRow.
            var row = PrefabObj("DailyRewardRow");
            // The row's background image uses the shared Blank sprite.
            row.AddComponent<Image>().sprite = Blank;
            return Add<CustomDailyRewardComponent>(row,
                ("DailyRewardRow", row), ("Day", Label("Day", row.transform)), ("Name", Label("Name", row.transform)),
                ("RewardIcon", ImageObj("Icon", row.transform)), ("ClaimButton", ButtonObj("Claim", row.transform, text: "Claim")));
        }
    }
}
