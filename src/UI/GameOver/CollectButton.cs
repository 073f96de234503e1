/*
 * Wires a button to collect the end-of-race reward. After SetReward, a click disables the button,
 * sets UpgradeMenu.HasCollectedMoney, raises "non_rewarded_collect" and passes the amount to the
 * parent MenuDirector's Collect. Each SetReward call adds another listener.
 */
using AlreNor.Services.DevTools.EventListener;
using UnityEngine;
using UnityEngine.UI;


namespace UI.GameOver
{
    [RequireComponent(typeof(Button))]
    public class CollectButton : MonoBehaviour
    {
        public void SetReward(int amount)
        {
            Button button = GetComponent<Button>();
            button.onClick.AddListener(() =>
            {
                Debug.LogError("CollectButton AddListener");
                button.interactable = false;
                Upgrade.UpgradeMenu.HasCollectedMoney = true;
                EventListenerCenter.Default.Trigger("non_rewarded_collect", true);
                GetComponentInParent<MenuDirector>().Collect(amount);
            });
        }
    }
}
