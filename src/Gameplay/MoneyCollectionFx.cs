/*
 * Each collected coin spawns its own copy of the fx particles and adds to a running count. The
 * "+N" popup plays only after minimumDelay passes with no further coin, and then the count resets.
 */
using System.Collections;
using UI.InGame;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay {
    public class MoneyCollectionFx : MonoBehaviour {
        [SerializeField]
        private ParticleSystem fx;

        [SerializeField]
        private Animator coinWonAnimator;

        [SerializeField]
        private float minimumDelay;

        private int collectedCoins;

        public void OnCoinCollected() {
            SpawnParticles();
            CountCoins();
        }

        private void CountCoins() {
            collectedCoins++;

            // Restarting the wait merges quick pickups. Three coins 0.1 seconds apart with a 0.5
            // delay produce one "+3" popup.
            StopAllCoroutines();
            StartCoroutine(TriggerFx());
        }

        private IEnumerator TriggerFx() {
            // This is scaled time, so the popup is delayed further while timeScale is lowered.
            yield return new WaitForSeconds(minimumDelay);
            coinWonAnimator.GetComponentInChildren<Text>(true).text = $"+{collectedCoins}";
            coinWonAnimator.Play("CoinCollect", 0, 0f);
            collectedCoins = 0;
        }

        private void SpawnParticles() {
            var      parentTransform = fx.transform.parent;
            var instance             = Instantiate(fx, parentTransform);
            // The copy is activated explicitly, so the fx template itself can stay inactive.
            instance.gameObject.SetActive(true);
        }
    }
}
