using UI.InGame;
using UnityEngine;

namespace Gameplay.Player {
    /// <summary>
    /// Moves smoothly onto the current leader's crown slot and snaps when close enough.
    /// </summary>
    public class Crown : MonoBehaviour {
        [SerializeField]
        private float smoothTime;

        [SerializeField]
        private bool isFollowingHeadRotation;

        private CrownSlot target;

        private Vector3 rotationVelocity;

        [SerializeField]
        private float snapDistance;

        private bool ShouldSnap => target != null && TargetDistance <= snapDistance;

        private float TargetDistance => Vector3.Distance(target.transform.position, transform.position);

        private Vector3 velocity;

        void LateUpdate() {
            UpdateTarget();

            if (target != null) {
                UpdatePosition();
            }
        }

        private void UpdateTarget() {
            var first = RankIndicator.GetFirst();

            if (first == null) {
                // With no leader the previous target is kept.
                return;
            }

            target = first.GetComponentInChildren<CrownSlot>(true);
        }

        private void UpdatePosition() {
            transform.position = ComputePosition();

            if (isFollowingHeadRotation) {
                transform.rotation = ComputeRotation();
            }
        }

        private Quaternion ComputeRotation() {
            if (ShouldSnap) {
                return target.transform.rotation;
            }

            var currentRotation = transform.rotation;
            // Smoothing Euler angles component by component can turn the long way around at 0/360.
            return Quaternion.Euler(Vector3.SmoothDamp(currentRotation.eulerAngles, target.transform.rotation.eulerAngles,
                                                       ref rotationVelocity, smoothTime));
        }

        private Vector3 ComputePosition() {
            return ShouldSnap
                       ? target.transform.position
                       : Vector3.SmoothDamp(transform.position, target.transform.position,
                                            ref velocity, smoothTime / Mathf.Clamp(TargetDistance, 0.5f, 1f));
        }
    }
}
