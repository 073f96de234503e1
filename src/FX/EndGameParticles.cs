/*
 * Starts this object's particle system when the "victory" event fires with true; a false payload,
 * meaning the finish line was not reached, leaves it untouched.
 */
using AlreNor.Services.DevTools.EventListener;
using UnityEngine;

namespace FX {
    public class EndGameParticles : MonoBehaviour {
        void Awake() {
            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("victory", gameObject, OnGameOver);
        }

        private void OnGameOver(bool hasReachedFinishLine) {
            if (!hasReachedFinishLine) {
                return;
            }

            var ps = GetComponent<ParticleSystem>();
            ps.enableEmission = true;
            ps.Play(true);
        }
    }
}
