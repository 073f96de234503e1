/*
 * Runs the end of a race when the "victory" event fires: after a real-time delay it sets time to
 * the slowMo scale, then lowers it toward zero. On reaching the finish line it first moves the
 * player's camera anchor sideways for a closing shot. Otherwise it also renders a single photo
 * from an offset viewpoint and broadcasts it as a "screenshot" event. isGameOver lets only the
 * first event through. All waits use real time because these coroutines change timeScale
 * themselves.
 */
using System.Collections;
using Gameplay;
using Gameplay.Player;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Tools.Extensions;
using UnityEngine;

namespace FX {
    public class GameOverTrigger : MonoBehaviour {
        [SerializeField, Range(0, 1)]
        private float slowMo;

        [SerializeField, Range(1, 170)]
        private int   fieldOfView = 60;
        private GameCamera gameCamera;

        [SerializeField]
        private Vector3 positionOffset;

        [SerializeField]
        private float photoWaitTime;

        [SerializeField]
        private float slowmoWaitTime;

        [SerializeField]
        private Vector3 gameOverPosition;

        private bool         isGameOver = false;

        private void Start() {
            gameCamera = FindObjectOfType<GameCamera>();
            // timeScale persists across scene loads, and WaitForSlowMo leaves it at 0.001, so it
            // is reset when the scene starts.
            Time.timeScale = 1;

            var center = EventListenerCenter.Default;
            center.SubscribeUntilDestroy<bool>("victory", gameObject, OnGameOver);
        }

        private void OnGameOver(bool hasReachedFinishLine) {
            if (isGameOver) {
                return;
            }

            StartCoroutine(WaitForSlowMo(hasReachedFinishLine));
            if (!hasReachedFinishLine) {
                StartCoroutine(WaitForEndShot());
            }
            isGameOver = true;
        }

        private void SetupEndCamera() {
            var player = Snowboarder.FindPlayer();
            var cameraTarget          = player.GetComponentInChildren<CameraTarget>();
            var cameraAnchor          = player.GetComponentInChildren<CameraAnchor>();
            var pos                   = gameOverPosition;
            // The offset's x sign is flipped to the opposite side of x = 0 from the player. With
            // gameOverPosition.x = 2 and the player at x = 3, the anchor moves by -2.
            // Mathf.Sign(0) is 1, so a player at x = 0 also gets -2.
            pos.x *= -Mathf.Sign(player.transform.position.x);
            cameraAnchor.transform.position += pos;
            cameraTarget.transform.localPosition = Vector3.zero;
            // Rotation smoothing is turned off so the camera turns straight to the moved target
            // instead of easing toward it.
            gameCamera.RotationSmoothingEnabled = false;
        }

        private IEnumerator WaitForSlowMo(bool hasReachedFinishLine) {
            yield return new WaitForSecondsRealtime(slowmoWaitTime);

            if (hasReachedFinishLine) {
                SetupEndCamera();
            }

            Time.timeScale = slowMo;

            // Holds the slowMo scale for 5 real seconds before the ramp down begins.
            yield return new WaitForSecondsRealtime(5);

            // timeScale drops by slowMo per real second. With slowMo = 0.2 it reaches 0 after
            // about one second. With slowMo = 0 the loop is skipped.
            while (Time.timeScale > 0) {
                yield return null;
                Time.timeScale = Mathf.Max(0, Time.timeScale - slowMo * Time.unscaledDeltaTime);
            }

            Time.timeScale = 0.001f;
        }

        private IEnumerator WaitForEndShot() {
            yield return new WaitForSecondsRealtime(photoWaitTime);

            TakePhoto();
        }

        [ContextMenu("TakePhoto")]
        private void TakePhoto() {
            var gameCameraTransform = gameCamera.transform;
            var originalPosition    = gameCameraTransform.position;
            var targetTransform     = gameCamera.CameraTarget.transform;
            var originalRotation    = gameCameraTransform.rotation;

            var originalFov = gameCamera.Camera.fieldOfView;
            var cullingMask = gameCamera.Camera.cullingMask;

            var position = targetTransform.position + positionOffset;

            var blur = gameCamera.GetComponent<DirectionalBlur>();
            blur.enabled = false;

            var targetRotation = Quaternion.LookRotation(gameCamera.CameraTarget.transform.position - position);

            // Clears only the UI layer's bit, so every other layer the camera drew stays visible
            // in the photo.
            gameCamera.Camera.cullingMask &= ~(1 << LayerMask.NameToLayer("UI"));
            gameCamera.Camera.fieldOfView = fieldOfView;
            gameCameraTransform.SetPositionAndRotation(position, targetRotation);

            var texture = new RenderTexture(Screen.width, Screen.height, 24);
            gameCamera.Camera.targetTexture = texture;
            gameCamera.Camera.Render();

            blur.enabled = true;

            gameCamera.Camera.fieldOfView = originalFov;
            gameCamera.Camera.cullingMask = cullingMask;

            gameCameraTransform.SetPositionAndRotation(originalPosition, originalRotation);

            // Clearing targetTexture sends the camera back to the screen. The rendered texture is
            // not released here; it goes to the event listeners.
            gameCamera.Camera.targetTexture = null;

            var center = EventListenerCenter.Default;
            center.Trigger("screenshot", texture);
        }
    }
}
