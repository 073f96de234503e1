/*
 * Shows a game-over money reward multiplied by a bonus that grows with each display, and pays it
 * to the parent MenuDirector on click. SetReward must run first: it bumps the saved display count,
 * computes the bonus, fills both labels and hooks the click handler. A click disables the button,
 * marks money collected on UpgradeMenu and passes a fresh ActionToken to OnAdSeen, which resets
 * the count and collects the full amount.
 */
using AlreNor.Services.CustomUserData;
using AlreNor.Services.Security;
using UI.Upgrade;
using UnityEngine;
using UnityEngine.UI;

namespace UI.GameOver
{
    [RequireComponent(typeof(Button))]
    public class RewardedCollectButton : MonoBehaviour
    {
        [SerializeField]
        private Text moneyAmountText;

        [SerializeField]
        private Text moneyBonusText;

        private const int MaxBonus = 4;
        private int moneyAmount;
        private string saveKey;

        /// <summary>
        /// Saved counter capped at MaxBonus. The setter writes under saveKey, which only the getter
        /// assigns, so a read must come first; the += in SetReward does that.
        /// </summary>
        private int DisplayCount
        {
            get
            {
                saveKey = "double_reward_display_count";
                return DataSave.Get(saveKey, 0);
            }
            set
            {
                var amount = Mathf.Min(MaxBonus, value);
                DataSave.Set(saveKey, amount);
            }
        }

        private void Start()
        {
            button = GetComponent<Button>();
        }

        public void SetReward(int amount)
        {
            DisplayCount += 1;
            // The bonus is the count plus one. A stored 0 becomes 1, giving x2, so 100 pays 200.
            // The cap of 4 holds the bonus at x5.
            var bonus = DisplayCount + 1;
            moneyAmount = amount * bonus;
            moneyAmountText.text = MoneyFormatter.Format(moneyAmount);
            moneyBonusText.text = $"x{bonus}";
            GetComponent<Button>().onClick.AddListener(ButtonClicked);
        }

        private bool clicked;
        private Button button;

        private void Update()
        {
        }

        private void ButtonClicked()
        {
            Debug.LogError("RewardedCollectButton ButtonClicked");
            clicked = true;
            button.interactable = false;
            UpgradeMenu.HasCollectedMoney = true;

            OnAdSeen(new ActionToken());
        }

        private void OnAdSeen(ActionToken token)
        {
            if (token != null)
            {
                DisplayCount = 0;
                GetComponentInParent<MenuDirector>().Collect(moneyAmount);
            }
            else
            {
                OnAdFailed();
            }
        }

        private void OnAdFailed()
        {
            // Pays the amount divided by the current count. With count 2 and bonus 3, 300 becomes
            // 150. A count of 0 makes the integer division throw.
            GetComponentInParent<MenuDirector>().Collect(moneyAmount / DisplayCount);
        }
    }
}
