/*
 * Holds the rank set by MenuDirector and copies it every frame into its Animator's "Rank" integer.
 * AnimationTrigger, reached through Unity's name-based calls, shows the challenge popup.
 */
using UnityEngine;


namespace UI.GameOver
{
    public class FinishLineMenu : MonoBehaviour
    {
        public int Rank;

        private Animator animator;
        [SerializeField] private Challenges.ChallengePopup popup;

        private void Awake()
        {
            animator = GetComponent<Animator>();
        }

        private void AnimationTrigger()
        {
            popup.Display();
        }

        void Update()
        {
            animator.SetInteger("Rank", Rank);
        }
    }
}
