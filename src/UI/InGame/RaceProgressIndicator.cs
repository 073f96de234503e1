/*
 * Fills a horizontal progress bar with the player's position along z, between the nearest Pattern
 * start and the farthest Pattern end. It also publishes the same fraction in the static
 * CurrentProgress for other code.
 */
using System.Linq;
using Gameplay.Player;
using LevelDesign;
using UnityUI = UnityEngine.UI;
using UE = UnityEngine;

namespace UI.InGame
{
    public class RaceProgressIndicator : UE.MonoBehaviour
    {
        private Snowboarder player;

        private float start;
        private float end;
        private UnityUI.Image fillImage;

        public static float CurrentProgress { get; private set; }

        private void Start()
        {
            player = Snowboarder.FindPlayer();
            // Takes the first child Image whose fill method is horizontal and ignores any other
            // child Images.
            fillImage = GetComponentsInChildren<UnityUI.Image>().ToList().Find(
                                                                          i => i.fillMethod ==
                                                                               UnityUI.Image.FillMethod.Horizontal
                                                                         );
            SetupDistance();
        }

        private void Update()
        {
            var playerZ = player.transform.position.z;
            // With start 0 and end 1000, a player at z 250 gives 0.25. Positions behind start or
            // past end clamp to 0 or 1.
            var percent = (playerZ - start) / (end - start);
            CurrentProgress = UE.Mathf.Clamp01(percent);
            fillImage.fillAmount = CurrentProgress;
        }

        private void SetupDistance()
        {
            // Max and Min throw on an empty list, so the scene needs at least one Pattern when
            // Start runs.
            var patterns = FindObjectsOfType<Pattern>().ToList();
            end = patterns.Max(p => p.GetEndPoint().z);
            start = patterns.Min(p => p.GetStartPoint().z);
        }
    }
}
