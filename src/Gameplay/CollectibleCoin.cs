/*
 * Collects a coin when an object tagged "Player" enters its trigger. It notifies the player's
 * MoneyCollectionFx, plays the child particles, raises "coin_collect", waits for the "OnCollected"
 * animation and destroys itself.
 */
using System.Collections;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Tools.Extensions;
using UnityEngine;

namespace Gameplay {
    public class CollectibleCoin : MonoBehaviour {
        private bool isCollected;

        /// <summary>
        /// Returning IEnumerator makes Unity run this trigger handler as a coroutine, which allows
        /// waiting for the animation.
        /// </summary>
        private IEnumerator OnTriggerEnter(Collider other) {
            if (isCollected) {
                yield break;
            }

            if (!other.gameObject.CompareTag("Player")) {
                yield break;
            }

            // The flag is set before the animation wait, so further trigger entries during the
            // wait do nothing.
            isCollected = true;
            other.GetComponentInChildren<MoneyCollectionFx>().OnCoinCollected();

            var particleSystems = GetComponentsInChildren<ParticleSystem>();
            foreach (var particleSystem in particleSystems) {
                particleSystem.Play();
            }

            var center = EventListenerCenter.Default;
            center.Trigger("coin_collect", true);

            yield return GetComponent<Animator>().PlayAndWaitAnimationEnd("OnCollected");

            Destroy(gameObject);
        }
    }
}
