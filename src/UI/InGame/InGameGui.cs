/*
 * Each frame, shifts the in-game UI toward the camera's screen-space motion scaled by multiplier,
 * easing the move with SmoothDamp so the HUD drifts with camera movement.
 */
using Gameplay;
using UE = UnityEngine;

namespace UI.InGame
{
    public class InGameGui : UE.MonoBehaviour
    {
        private GameCamera gameCamera;
        [UE.SerializeField]
        private float smoothing;
        [UE.SerializeField]
        private float multiplier;
        private UE.Vector3 positionVelocity;

        private void Awake()
        {
            gameCamera = FindObjectOfType<GameCamera>();
        }

        private void Update()
        {
            // The Vector2 widens to a Vector3 with a z of 0. positionVelocity carries SmoothDamp's
            // state between frames, and smoothing is roughly the time it takes to reach the
            // target.
            UE.Vector2 cameraMotion = gameCamera.CameraScreenSpaceMotion * multiplier;
            transform.localPosition = UE.Vector3.SmoothDamp(transform.localPosition, cameraMotion, ref positionVelocity,
                                                            smoothing
                                                           );
        }
    }
}
