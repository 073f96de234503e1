/*
 * Writes the base welcome-back reward, formatted as money, into the required Text component.
 */
using UI.Upgrade;
using UnityEngine;
using UnityEngine.UI;

namespace UI.WelcomeBack
{
    [RequireComponent(typeof(Text))]
    public class WelcomeBackAmountDisplay : MonoBehaviour
    {
        public void SetReward(int reward)
        {
            GetComponent<Text>().text = MoneyFormatter.Format(reward);
        }
    }
}
