/*
 * Extends the daily rewards list. After SDK.Init resolves, it builds the list. If a claim is due
 * it shows the claim-all popup; otherwise, if a restore is possible, it shows the reset-or-restore
 * chooser. In either case the list is refreshed once the popup's promise resolves.
 */
using AlreNor.Services.MetaGame.DailyReward;
using AlreNor.Services.MetaGame.DailyReward.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Template.DailyReward
{
    public class CustomDailyRewardsContainerComponent : DailyRewardsContainerComponent
    {
        
        public CustomDailyRewardResetOrRestoreComponent ResetOrRestoreContainer;
        public CustomDailyRewardClaimAllPopupComponent ClaimAllPopup;
        
        void Start()
        {
            SDK.Init().Then(sdkInit =>
            {
                Init();
                // ShouldClaim is checked first, then NeedToClaim confirms asynchronously. A false
                // answer from NeedToClaim leaves the list as Init built it, and ShouldRestore is
                // never checked.
                if (DailyRewardController.ShouldClaim())
                {
                    DailyRewardController.NeedToClaim().Then(needToClaim =>
                    {
                        if(!needToClaim)
                        {
                            return;
                        }
                        
                        ClaimAllPopup.Show().Then((() =>
                        {
                            RefreshDailyRewardProductsList();
                        }));
                    });
                    
                }
                else if(DailyRewardController.ShouldRestore())
                {
                    ResetOrRestoreContainer.Show().Then(() =>
                    {
                        RefreshDailyRewardProductsList();
                    });
                }

            });
        }
    }
}
