/*
 * Offers an offline reward when the player returns after enough time: the last collection time is
 * saved in DataSave, and a saved DateTime(0) means none was ever stored. On a qualifying return it
 * finds the UpgradeMenu, computes the reward and hands it to the collect buttons; when one reports
 * OnCollected, the time is stamped again and the screen hides.
 */
using System;
using UI.Upgrade;
using UnityEngine;

namespace UI.WelcomeBack
{
    public class WelcomeBackScreen : MonoBehaviour
    {
        [SerializeField]
        private float minimumHoursBeforeReward = 1;

        [SerializeField]
        private float maximumCumulativeHours = 6;

        private UpgradeMenu upgradeMenu;

        private bool IsFirstRun
        {
            get { return LastCollectedTime == new DateTime(0); }
        }

        private DateTime LastCollectedTime
        {
            get { return AlreNor.Services.CustomUserData.DataSave.Get("LastCollectedTime", new DateTime(0)); }
            set { AlreNor.Services.CustomUserData.DataSave.Set("LastCollectedTime", value); }
        }

        private void Start()
        {
            if (IsFirstRun)
            {
                LastCollectedTime = DateTime.Now;
                CancelWelcomeBack();
                return;
            }

            var timeSpan = DateTime.Now - LastCollectedTime;
            // A return before the minimum also restamps the time, so the wait starts over.
            if (timeSpan.TotalHours < minimumHoursBeforeReward)
            {
                CancelWelcomeBack();
                return;
            }

            upgradeMenu = FindObjectOfType<UpgradeMenu>();
            var reward = ComputeReward((float) timeSpan.TotalHours);
            SetupButtons(reward);
        }

        private int ComputeReward(float hours)
        {
            // Progress 1 counts as finished and rank 5 gets no rank multiplier, giving one race's
            // base earning per hour; at 40 per hour, 10 hours away clamps to 6 and pays 240.
            var amount = upgradeMenu.ComputeEarning(1, 5, true);
            hours = Mathf.Clamp(hours, minimumHoursBeforeReward, maximumCumulativeHours);
            return (int) (amount * hours);
        }

        private void CancelWelcomeBack()
        {
            LastCollectedTime = DateTime.Now;
            gameObject.SetActive(false);
        }

        private void SetupButtons(int reward)
        {
            GetComponentInChildren<WelcomeBackCollectButton>().SetReward(reward, upgradeMenu);
            GetComponentInChildren<WelcomeBackRewardedCollectButton>().SetReward(reward * 2, upgradeMenu);
            var display = GetComponentInChildren<WelcomeBackAmountDisplay>();
            if (display != null)
                display.SetReward(reward);
        }

        public void OnCollected()
        {
            LastCollectedTime = DateTime.Now;
            gameObject.SetActive(false);
        }
    }
}
