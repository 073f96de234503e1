/*
 * Holds the upgrade shop and wallet: money, upgrade levels and a collected flag live in DataSave,
 * and AnimationCurves turn a level into a price, an effect multiplier or a race reward. Purchases
 * and collections update saved values, play wallet feedback and broadcast RefreshDisplay to the
 * display components under this object. On the gamestart event it hides itself and applies the
 * bought levels to the player.
 */
using System.Collections;
using EasyUtils;
using Gameplay.Player;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Tools.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.Upgrade
{
    public class UpgradeMenu : MonoBehaviour
    {
        public enum Upgrade
        {
            Speed,
            Boost,
            Earning
        }

        public static bool HasCollectedMoney
        {
            get { return DataSave.Get("hasCollectedMoney", false); }
            set { DataSave.Set("hasCollectedMoney", value); }
        }

        public static float Money
        {
            get { return DataSave.Get("money", 0); }
            // Stored as an int, so fractions are cut on write: 10.7 is saved as 10.
            private set { DataSave.Set("money", (int) value); }
        }

        [SerializeField]
        private AnimationCurve upgradePrice;

        [SerializeField]
        private AnimationCurve upgradeEffect;

        [SerializeField]
        private AnimationCurve rewardCurve;

        [SerializeField]
        private Animator walletAnimator;

        [SerializeField]
        private float minSpeed;

        [SerializeField]
        private float maxSpeed;

        [SerializeField]
        private ParticleSystem moneyRain;

        private bool isQuitting;

        private void Awake()
        {
            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("gamestart", gameObject, OnGameStart);
            // When the saved flag is set, the wallet feedback replays on load and the flag is
            // cleared so it plays only once.
            if (!HasCollectedMoney)
                return;
            OnMoneyChanged();
            moneyRain.gameObject.SetActive(true);
            HasCollectedMoney = false;
        }

        public void OnMoneyChanged()
        {
            if (walletAnimator.gameObject.activeInHierarchy)
                walletAnimator.Play("MoneyEarn", 0, 0);
        }

        private void OnValidate() {}

        private void OnGameStart(bool obj)
        {
            // Only the first gamestart handled here hides the menu and applies upgrades; later
            // ones return.
            if (isQuitting)
                return;
            StartCoroutine(Hide());
            isQuitting = true;
            ApplyUpgrade();
        }

        private IEnumerator Hide()
        {
            var animator = GetComponent<Animator>();
            yield return animator.PlayAndWaitAnimationEnd("Start");
            gameObject.SetActive(false);
        }

        private void ApplyUpgrade()
        {
            var player = Snowboarder.FindPlayer();
            var boost = upgradeEffect.Evaluate(GetUpgradeLevel(Upgrade.Boost));
            var speed = upgradeEffect.Evaluate(GetUpgradeLevel(Upgrade.Speed));
            player.ForwardMaximumSpeed = ComputeSpeedChange();
            // The Speed multiplier divides the speed bonus on HiveMind, while the Boost multiplier
            // lengthens the player's booster duration.
            FindObjectOfType<HiveMind>().bonusSpeedAfterCheating /= speed;
            player.BoosterDuration *= boost;
            Debug.LogError("HiveMind ApplyUpgrade ForwardMaximumSpeed = " + player.ForwardMaximumSpeed);
        }

        private float ComputeSpeedChange()
        {
            // The curve value is normalised between its first and last key values and mapped onto
            // minSpeed..maxSpeed: with keys 1 and 3, a value of 2 gives 0.5, so minSpeed 20 and
            // maxSpeed 30 yield 25. The first and last key values must differ.
            var value = upgradeEffect.Evaluate(GetUpgradeLevel(Upgrade.Speed));
            var lastKey = upgradeEffect.keys[upgradeEffect.keys.Length - 1];
            var firstKey = upgradeEffect.keys[0];
            var max = lastKey.value;
            var min = firstKey.value;
            var valueOnRange = max - min;
            var percentage = (value - min) / valueOnRange;
            return percentage * (maxSpeed - minSpeed) + minSpeed;
        }

        public int GetUpgradePrice(Upgrade type)
        {
            // Price of the next level, read from the curve at the current level and truncated.
            return (int) upgradePrice.Evaluate(GetUpgradeLevel(type));
        }

        public int GetUpgradeLevel(Upgrade type)
        {
            // The key uses the enum name, such as upgrade_Speed_level; unsaved levels read as 0.
            return DataSave.Get(string.Format("upgrade_{0}_level", type), 0);
        }

        private void SetUpgradeLevel(Upgrade type, int value)
        {
            DataSave.Set(string.Format("upgrade_{0}_level", type), value);
        }

        public bool IsPurchasable(Upgrade type)
        {
            return GetUpgradePrice(type) <= Money;
        }

        public void PurchaseUpgrade(Upgrade upgrade, bool forFree)
        {
            var level = GetUpgradeLevel(upgrade);
            var price = GetUpgradePrice(upgrade);
            // The price is still reported to GameEvents when forFree skips the deduction, and the
            // level rises by one either way.
            if (!forFree)
                Money -= price;
            SetUpgradeLevel(upgrade, level + 1);
            // RefreshDisplay reaches the price, value and notification components under this
            // object.
            gameObject.BroadcastMessage("RefreshDisplay");
            GameEvents.ResourcesSpent("dolls", price, upgrade.ToString(), string.Format("{0}", level + 1));
            AnalyticsCenter.SendEvent(string.Format("upgrade:{0}:{1}", upgrade, level + 1));
            EventListenerCenter.Default.Trigger("upgrade_bought", level + 1);
        }

        public int ComputeEarning(float raceProgress, int rank, bool isVictory)
        {
            // Progress from 0.9 counts as a full race; below it the base reward scales: base 100
            // at progress 0.5 gives 50, and an Earning multiplier of 1.2 makes it 60. A win at
            // rank 1, 2 or 3 multiplies by 10, 5 or 2.
            var finished = raceProgress >= 0.9f;
            var level = LevelDesign.LevelBuilder.CurrentLevelIndex;
            float amount = rewardCurve.Evaluate(level);
            if (!finished)
                amount *= raceProgress;
            if (isVictory && rank == 1)
                amount *= 10;
            if (isVictory && rank == 2)
                amount *= 5;
            if (isVictory && rank == 3)
                amount *= 2;
            amount *= upgradeEffect.Evaluate(GetUpgradeLevel(Upgrade.Earning));
            return (int) amount;
        }

        public void CollectAndReloadScene(int amount)
        {
            PrivateCollect(amount);
            // Reloads the current scene by build index after the money has been saved.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        public void Collect(int amount)
        {
            PrivateCollect(amount);
            if (isActiveAndEnabled && gameObject.activeInHierarchy)
                gameObject.BroadcastMessage("RefreshDisplay");
        }

        private void PrivateCollect(int amount)
        {
            OnMoneyChanged();
            moneyRain.gameObject.SetActive(true);
            GameEvents.ResourcesEarned("dolls", amount, "collect", "$");
            Money += amount;
        }
    }
}
