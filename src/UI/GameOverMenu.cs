/*
 * Sets the title label to one of two fixed strings, depending on whether the race was won.
 */
using UE = UnityEngine;
using UnityUI = UnityEngine.UI;

namespace UI
{
    public class GameOverMenu : UE.MonoBehaviour
    {
        [UE.SerializeField]
        private UnityUI.Text titleText;

        public void SetVictory(bool victory)
        {
            titleText.text = victory ? "you win" : "you loose";
        }
    }
}
