/*
 * Freeze restarts a time-scale ramp that follows curve over freezeDuration real seconds and then
 * resets timeScale to 1. Calling Freeze again cancels a ramp already running.
 */
using System.Collections;
using UnityEngine;

namespace FX {
    using UnityEngine;

    public class TimeStopper : MonoBehaviour {
        [SerializeField, Range(0, 10)] private float freezeDuration;
        [SerializeField]
        private AnimationCurve curve;

        public void Freeze() {
            Time.timeScale = 1;
            StopAllCoroutines();
            StartCoroutine(FreezeCoroutine());
        }

        private IEnumerator FreezeCoroutine() {
            // Counts unscaled time because the scaled clock stops advancing while timeScale is at
            // or near 0.
            for (var i = 0f; i < freezeDuration; i += Time.unscaledDeltaTime) {
                Time.timeScale = Mathf.Lerp(0, 1, curve.Evaluate(i));
                yield return null;
            }

            Time.timeScale = 1;
        }
    }
}
