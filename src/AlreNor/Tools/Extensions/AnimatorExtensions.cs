using System.Collections;
using UnityEngine;

namespace AlreNor.Tools.Extensions
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// Plays state from its start on layer 0; the coroutine ends when the state has played
        /// once (normalized time 1) or the animator has left it.
        /// </summary>
        public static IEnumerator PlayAndWaitAnimationEnd(this Animator animator, string state)
        {
            animator.Play(state, 0, 0f);
            // The animator enters the state on its next update.
            yield return null;
            while (animator != null)
            {
                AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
                if (!info.IsName(state) || info.normalizedTime >= 1f)
                {
                    yield break;
                }
                yield return null;
            }
        }
    }
}
