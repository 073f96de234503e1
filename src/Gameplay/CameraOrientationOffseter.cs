/*
 * Before play starts, moves this object around its starting position and keeps it looking at the
 * player's CameraTarget. The offset comes from the gyroscope's rotation rate, or from the
 * inspector's fake values on devices without a gyro. On "gamestart" it disables itself, restores
 * the start position and turns the gyro off.
 */
using Gameplay.Player;
using AlreNor.Services.DevTools.EventListener;
using UnityEngine;

namespace Gameplay {
    public class CameraOrientationOffseter : MonoBehaviour {
        [SerializeField]
        private Vector2 currentOffset;

        [SerializeField]
        private float maxOffset;

        private Vector3      startPosition;
        private CameraTarget player;

        [SerializeField, Range(-1, 1)]
        private float xFakeGyroValue, yFakeGyroValue;

        private void Awake() {
            Input.gyro.enabled = true;
            startPosition = transform.position;
            player = Snowboarder.FindPlayer().GetComponentInChildren<CameraTarget>();

            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("gamestart", gameObject, _ => {
                enabled = false;

                transform.position = startPosition;
                Input.gyro.enabled = false;
            });
        }

        void Update() {
            if (SystemInfo.supportsGyroscope) {
                // Gyro y rotation drives the x offset. Rates are added each frame, so a rate of
                // 0.9 adds 0.01 per frame until the clamp at ±1 stops it.
                currentOffset.x += Input.gyro.rotationRateUnbiased.y / 90;
                currentOffset.x = Mathf.Clamp(currentOffset.x, -1, 1);

                currentOffset.y += Input.gyro.rotationRateUnbiased.x / 90;
                currentOffset.y = Mathf.Clamp(currentOffset.y, -1, 1);
            }
            else {
                // The fake values are negated and replace the offset rather than add to it.
                currentOffset.x = -xFakeGyroValue;
                currentOffset.y = -yFakeGyroValue;
            }

            // Only the applied offset is scaled, so the stored one stays in the -1..1 range.
            Vector2 scaledOffset = currentOffset * maxOffset;
            transform.position = startPosition + (Vector3) scaledOffset;
            // The look-at comes after the move, so the aim uses this frame's position.
            transform.LookAt(player.transform);
        }
    }
}
