/*
 * Follows the player in LateUpdate once they have started racing. Position eases toward the
 * player's CameraAnchor, and rotation aims at the CameraTarget, or at the player itself when
 * centerPlayer is set. Field of view widens while the player is airborne, and a DirectionalBlur's
 * progress tracks the FOV. GameOverTrigger reads CameraTarget and Camera and turns off
 * RotationSmoothingEnabled for its end shots.
 */
using FX;
using Gameplay.Player;
using AlreNor.Services.DevTools.EventListener;
using UI.InGame;
using UnityEngine;

namespace Gameplay {
    public class GameCamera : MonoBehaviour {
        [SerializeField]
        private bool  centerPlayer;
        [SerializeField]
        private float positionSmoothing;
        [SerializeField]
        public  float RotationSmoothing;
        [SerializeField, Range(0, 1)]
        private float cameraTilt;

        [SerializeField]
        private float minFov    = 75f;
        [SerializeField]
        private float maxFov    = 120f;
        [SerializeField]
        private float fovSmooth = 1f;

        private Vector3 positionVelocity;
        private float   xAngleVelocity;
        private float   fovVelocity;
        private float   yAngleVelocity;

        private bool            hasSnowboarderStarted;

        private CameraAnchor cameraAnchor;

        private bool isMoving = true;

        private Snowboarder snowboarder;

        public  Vector2      CameraScreenSpaceMotion;
        public Camera        Camera       => GetComponent<Camera>();
        public CameraTarget  CameraTarget { get; private set; }
        public bool RotationSmoothingEnabled = true;

        void Awake() {
            Application.targetFrameRate = 60;

            snowboarder = Snowboarder.FindPlayer();
            CameraTarget = snowboarder.GetComponentInChildren<CameraTarget>();
            cameraAnchor = snowboarder.GetComponentInChildren<CameraAnchor>();
        }

        void LateUpdate() {
            // Latches to true: once racing is seen, the camera keeps following even if IsRacing
            // later turns false.
            hasSnowboarderStarted |= snowboarder.IsRacing;

            if (!hasSnowboarderStarted) {
                return;
            }

            if (CameraTarget == null || cameraAnchor == null) {
                return;
            }

            // Position is updated before rotation, so the aim comes from the new position. Blur
            // reads the FOV before this frame's UpdateFov changes it.
            UpdatePosition();
            UpdateRotation();
            UpdateBlur();
            UpdateFov();
        }

        private void UpdateFov() {
            var isInAir = snowboarder.IsInAir;

            var targetFov = isInAir ? maxFov : minFov;
            // On the ground the smoothing time is halved, so the FOV narrows back twice as fast as
            // it widens.
            var smoothing = isInAir ? fovSmooth : fovSmooth / 2;
            Camera.fieldOfView = Mathf.SmoothDamp(Camera.fieldOfView, targetFov, ref fovVelocity, smoothing);
        }

        void OnDisable() {
            // Syncs the blur to the current FOV when the camera is disabled.
            UpdateBlur();
        }

        private void UpdateBlur() {
            var blur = GetComponent<DirectionalBlur>();
            if (blur != null) {
                // Maps FOV linearly onto 0..1. With min 75 and max 120, an FOV of 97.5 gives 0.5.
                blur.Progress = (Camera.fieldOfView - minFov) / (maxFov - minFov);
            }
        }

        private void UpdateRotation() {
            var lookedAt = (centerPlayer ? snowboarder.transform : CameraTarget.transform).position;

            var toRotation = Quaternion.LookRotation(lookedAt - transform.position).eulerAngles;

            if (RotationSmoothingEnabled) {
                var currentRotation = transform.rotation.eulerAngles;
                currentRotation.x = Mathf.SmoothDampAngle(currentRotation.x, toRotation.x, ref xAngleVelocity, RotationSmoothing);
                currentRotation.y = Mathf.SmoothDampAngle(currentRotation.y, toRotation.y, ref yAngleVelocity, RotationSmoothing);
                // Roll follows the yaw's angular velocity. At 20 degrees per second with
                // cameraTilt 0.5, the camera rolls -10 degrees, banking into turns.
                currentRotation.z = yAngleVelocity * -cameraTilt;

                Camera.transform.rotation = Quaternion.Euler(currentRotation);
            }
            else {
                Camera.transform.rotation = Quaternion.Euler(toRotation);
            }
        }

        private void UpdatePosition() {
            if (!isMoving) {
                return;
            }
            var startPosition = transform.position;
            transform.position = Vector3.SmoothDamp(transform.position, cameraAnchor.transform.position, ref positionVelocity, positionSmoothing);
            var endPosition = transform.position;
            // Stores this frame's world-space move. The conversion to Vector2 keeps x and y and
            // drops z.
            CameraScreenSpaceMotion = endPosition - startPosition;
        }
    }
}
