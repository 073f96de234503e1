/*
 * When this head's trigger touches a collider on a layer in killedBy, it shows and plays failFx
 * and tells the parent Snowboarder it fell on its head.
 */
using UnityEngine;

namespace Gameplay.Player {
    [RequireComponent(typeof(Collider))]
    public class Head : MonoBehaviour {
        [SerializeField]
        private LayerMask killedBy;

        [SerializeField]
        private ParticleSystem failFx;

        void OnTriggerEnter(Collider other) {
            var layer = other.gameObject.layer;
            // Tests the layer's bit in the mask. Layer 8, for example, checks the bit worth 256.
            var failed = (killedBy & (1 << layer)) != 0;
            if (!failed) {
                return;
            }

            failFx.gameObject.SetActive(true);
            failFx.Play();

            var snowboarder = GetComponentInParent<Snowboarder>();
            snowboarder.OnFellOnHead();
        }
    }
}
