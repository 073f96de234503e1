/*
 * Moves the crown to the CrownSlot of whichever object RankIndicator.GetFirst returns. The leader
 * is checked again every LateUpdate, so the crown travels to a new leader. Away from the slot it
 * eases position, and rotation when isFollowingHeadRotation is set. Within snapDistance it copies
 * the slot's pose exactly. When no leader is returned, it keeps its last target.
 */
using UI.InGame;
using UnityEngine;

namespace Gameplay.Player {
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

        /// <summary>
        /// Dereferences target, so it is only read after a null check, as in ShouldSnap or after
        /// LateUpdate's check.
        /// </summary>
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
                return;
            }

            // The true argument finds the slot even while it is inactive.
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

            var currentRotation = transform.rotation.eulerAngles;
            var targetRotation = target.transform.rotation.eulerAngles;
            // Each angle is smoothed the short way around, also across 0/360.
            return Quaternion.Euler(Mathf.SmoothDampAngle(currentRotation.x, targetRotation.x, ref rotationVelocity.x, smoothTime),
                                    Mathf.SmoothDampAngle(currentRotation.y, targetRotation.y, ref rotationVelocity.y, smoothTime),
                                    Mathf.SmoothDampAngle(currentRotation.z, targetRotation.z, ref rotationVelocity.z, smoothTime));
        }

        private Vector3 ComputePosition() {
            // Far away, the smoothing time equals smoothTime. Closer in it grows up to double:
            // with smoothTime 0.2, a distance of 5 gives 0.2, 0.6 gives about 0.33, and 0.5 or
            // less gives 0.4.
            return ShouldSnap
                       ? target.transform.position
                       : Vector3.SmoothDamp(transform.position, target.transform.position,
                                            ref velocity, smoothTime / Mathf.Clamp(TargetDistance, 0.5f, 1f));
        }
    }
}
