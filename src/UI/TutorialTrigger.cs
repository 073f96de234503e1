/*
 * Plays the upgrade tutorial animation once. On Awake, if the speed upgrade can be bought and the
 * saved flag is unset, it sets the flag and plays show; otherwise the component disables itself.
 * OnMoneyChanged, which the upgrade buttons send upwards after a purchase, plays hide.
 */
using AlreNor.Services.CustomUserData;
using UnityEngine;

namespace UI
{
    [RequireComponent(typeof(Upgrade.UpgradeMenu), typeof(Animator))]
    public class TutorialTrigger : MonoBehaviour
    {

        private bool IsTutorialPlayed
        {
            get { return DataSave.Get("IsTutorialPlayed", false); }
            set { DataSave.Set("IsTutorialPlayed", value); }
        }

        private void Awake()
        {
            if (ShouldTriggerTutorial())
            {
                TriggerTutorial();
            }
            else
            {
                enabled = false;
                return;
            }
        }

        private bool ShouldTriggerTutorial() // show only for first start
        {
            
                var upgradeMenu = GetComponent<Upgrade.UpgradeMenu>();
                bool isSpeedUpgradeAvailable = upgradeMenu.IsPurchasable(Upgrade.UpgradeMenu.Upgrade.Speed);
                return isSpeedUpgradeAvailable && !IsTutorialPlayed;
        }

        public void OnMoneyChanged()
        {
            var animator = GetComponent<Animator>();
            // Enabling the Animator first lets Play run even if it starts disabled.
            animator.enabled = true;
            animator.Play("hide", 0, 0f);
        }

        private void TriggerTutorial()
        {
            // The flag is saved before the animation plays, so the tutorial does not show again
            // even if it is interrupted.
            IsTutorialPlayed = true;
            var animator = GetComponent<Animator>();
            animator.enabled = true;
            animator.Play("show", 0, 0f);
        }

    }
}
