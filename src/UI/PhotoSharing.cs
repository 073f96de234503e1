/*
 * On click, copies the texture shown by the photo screen's RawImage into a readable Texture2D and
 * passes it to the device share sheet with a randomly chosen message. The copy is made on each
 * click, so the shared image is whatever the photo screen holds at that moment.
 */
using System.Collections.Generic;
using AlreNor.Services.ExternalServices.Analytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;
using Image = UnityEngine.UI.Image;

namespace UI
{
    /// <summary>
    /// Share button: shares the photo the photo screen shows with a random message and the
    /// hashtag, then Callback sends the share analytics event to several providers.
    /// </summary>
    public class PhotoSharing : MonoBehaviour
    {

        private const string HashTag = "#StickmanSnowRide";

        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so any entry can be picked;
        /// the list must not be empty.
        /// </summary>
        [SerializeField]
        private List<string> shareMessages = new List<string> { "Wiped out !", "Sick !", "Rad !", "What a Yard Sale !" };

        private Texture2D texture2D;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(OnClicked);
        }

        private void OnClicked()
        {
            // Passing true lets GetComponentInChildren also find a RawImage on an inactive child.
            texture2D = ToTexture2D(FindObjectOfType<FX.PhotoScreen>().GetComponentInChildren<RawImage>(true).texture);
            Device.ShareSheet.Share(shareMessages[Random.Range(0, shareMessages.Count)] + " " + HashTag, texture2D);
            // Runs as soon as Share returns; no share result is checked.
            Callback();
        }

        private void Callback()
        {
            AnalyticsCenter.SendEvent("Photo shared ", null,
                                      AnalyticsCenter.PROVIDERS.UNITY | AnalyticsCenter.PROVIDERS.FACEBOOK |
                                      AnalyticsCenter.PROVIDERS.WEB_GL | AnalyticsCenter.PROVIDERS.ANSWERS |
                                      AnalyticsCenter.PROVIDERS.GAME_ANALYTICS);
        }

        private static Texture2D ToTexture2D(Texture tex)
        {
            var texture = new Texture2D(tex.width, tex.height);
            var active = RenderTexture.active;
            // The cast requires the source to be a RenderTexture. ReadPixels copies from the
            // active render target, so the source is swapped in and the previous target is
            // restored afterward, leaving other rendering unaffected.
            RenderTexture.active = (RenderTexture) tex;
            texture.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            // Apply uploads the pixels that were read, and false skips rebuilding mipmaps.
            texture.Apply(false);
            RenderTexture.active = active;
            return texture;
        }
    }
}
