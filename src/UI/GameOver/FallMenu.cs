/*
 * Shows the assigned challenge popup when AnimationTrigger runs, which, being private, it does
 * through Unity's name-based calls such as animation events.
 */
using UnityEngine;


namespace UI.GameOver
{
    public class FallMenu : MonoBehaviour
    {
        [SerializeField] private Challenges.ChallengePopup popup;

        private void AnimationTrigger()
        {
            popup.Display();
        }
    }
}
