/*
 * Displays each photo received through the "screenshot" event in the child RawImage.
 */
using AlreNor.Services.DevTools.EventListener;
using UnityEngine;
using UnityEngine.UI;

namespace FX {
    public class PhotoScreen : MonoBehaviour {
        [SerializeField]
        private Image photoImage;

        private void Awake() {
            EventListenerCenter.Default.SubscribeUntilDestroy<RenderTexture>("screenshot", gameObject, OnScreenShotReceived);
        }

        private void OnScreenShotReceived(RenderTexture tex) {
            // The true argument also finds the RawImage while it is inactive, as it may be before
            // "show" plays.
            var background = GetComponentInChildren<RawImage>(true);
            var parent = background.transform.parent.GetComponent<RectTransform>();
            var parentWidth = parent.sizeDelta.x;
            var backgroundTransform = (RectTransform) background.transform;
            var ratio = (float) tex.width / tex.height;

            // Width matches the parent and height follows the photo's aspect ratio. A 1920×1080
            // texture gives a ratio of about 1.78, so an 800-wide parent yields an 800×450 image.
            backgroundTransform.sizeDelta = new Vector2(parentWidth, parentWidth / ratio);
            background.texture = tex;
            // Restarts "show" from its first frame on layer 0, so a second photo replays the
            // animation.
            GetComponent<Animator>().Play("show", 0, 0f);
        }
    }
}
