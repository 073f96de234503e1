using UnityEngine;

namespace Challenges
{
    /// <summary>
    /// The popup the end-of-race menus show at their animation event. Its completed content shows
    /// only when a challenge was completed during the race.
    /// </summary>
    public class ChallengePopup : MonoBehaviour
    {
        public bool isCompleted;

        [SerializeField]
        private GameObject completedContent;

        public void Display()
        {
            if (completedContent != null)
            {
                completedContent.SetActive(isCompleted);
            }
            gameObject.SetActive(true);
        }
    }
}
