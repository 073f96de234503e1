/*
 * Shows an earning amount, formatted by MoneyFormatter, in the Text component on this object.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UI.GameOver
{
    [RequireComponent(typeof(Text))]
    public class EndOfRaceEarningDisplay : MonoBehaviour
    {
        public void SetReward(int earning)
        {
            Text displayComponent = GetComponent<Text>();
            displayComponent.text = MoneyFormatter.Format(earning);
        }
    }
}
