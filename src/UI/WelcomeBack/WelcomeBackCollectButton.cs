/*
 * Plain collect button for the welcome-back reward: it stays disabled until WelcomeBackScreen
 * passes the reward, then on click disables itself, credits the reward and tells the screen above
 * to close.
 */
using UI.Upgrade;
using UnityEngine;
using UnityEngine.UI;

namespace UI.WelcomeBack
{
    [RequireComponent(typeof(Button))]
    public class WelcomeBackCollectButton : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Button>().interactable = false;
        }

        public void SetReward(int reward, UpgradeMenu upgradeMenu)
        {
            var button = GetComponent<Button>();
            button.interactable = true;
            button.onClick.AddListener(() =>
            {
                Debug.LogError("WelcomeBackCollectButton AddListener");
                button.interactable = false;
                upgradeMenu.Collect(reward);
                SendMessageUpwards("OnCollected");
            });
        }
    }
}
