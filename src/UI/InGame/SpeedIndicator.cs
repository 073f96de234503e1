/*
 * Each frame, writes the player's ZVelocity to the sibling Text with no decimals and a km/h
 * suffix, so 42.6 shows as 43 km/h.
 */
using Gameplay.Player;
using UE = UnityEngine;
using UnityUI = UnityEngine.UI;

namespace UI.InGame
{
    public class SpeedIndicator : UE.MonoBehaviour
    {
        private Snowboarder player;

        private void Awake()
        {
            player = Snowboarder.FindPlayer();
        }

        private void Update()
        {
            GetComponent<UnityUI.Text>().text = string.Format("{0:F0} km/h", player.ZVelocity);
        }
    }
}
