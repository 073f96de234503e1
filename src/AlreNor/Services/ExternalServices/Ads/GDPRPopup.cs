/*
 * Consent popup that AdsCenter instantiates when a custom prefab and canvas are set. Awake
 * normalizes the privacy link and wires the buttons. GetCallBack then gives AdsCenter a promise
 * that Accept resolves with true, Reject with false, and Close rejects. Each of those three also
 * passes the matching consent to AdsCenter.Instance and closes the popup after 0.2 s.
 */
using AlreNor.Services.DevTools;
using AlreNor.Services.ExternalServices.Analytics;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Services.ExternalServices.Ads
{
    public class GDPRPopup : MonoBehaviour
    {

        [Header("Buttons")]
        public Button AcceptButton;
        public Button RejectButton;
        public Button CloseButton;
        public Button PrivacyButton;
        [Header("Animator")]
        public Animator Animator;
        [Header("URL")]
        public string PrivacyURL = "https://studio.example/#/privacy";
        public string AnimatorCloseTrigger = "Close";

        private IAdsProvider _provider;
        private void Awake()
        {
            if (string.IsNullOrEmpty(PrivacyURL))
            {
                PrivacyURL = "https://studio.example/#/privacy";
            }
            else if(PrivacyURL.StartsWith("http://")==false && PrivacyURL.StartsWith("https://") == false)
            {
                PrivacyURL = "http://" + PrivacyURL;
            }

            SetupButtons();
        }


        private Promise<bool> _closePromise;
        /// <summary>
        /// Returns the pending promise if there is one; once it has settled, the next call gets a
        /// fresh promise.
        /// </summary>
        internal IPromise<bool> GetCallBack()
        {
            if (_closePromise == null || _closePromise.CurState != PromiseState.Pending)
            {
                _closePromise = new Promise<bool>();
            }

            return _closePromise;
        }

        private void SetupButtons()
        {
            if (AcceptButton != null)
            {
                // Clearing first keeps a repeated setup from stacking handlers on the same button.
                AcceptButton.onClick.RemoveAllListeners();
                AcceptButton.onClick.AddListener(() =>
                {
                    Debug.LogError("GDPRPopup AddListener");
                    // A second tap before the popup is gone changes nothing.
                    if (_closePromise.CurState != PromiseState.Pending) return;
                    _closePromise.Resolve(true);
                    AdsCenter.Instance.SetGDPRConsent(GDPREvents.CONSENT_TYPE.ACCEPTED);
                    Sequence.Run(Close, .2f);
                });
            }

            if (RejectButton != null)
            {
                RejectButton.onClick.RemoveAllListeners();
                RejectButton.onClick.AddListener(() =>
                {
                    Debug.LogError("GDPRPopup AddListener22");
                    // A second tap before the popup is gone changes nothing.
                    if (_closePromise.CurState != PromiseState.Pending) return;
                    _closePromise.Resolve(false);
                    AdsCenter.Instance.SetGDPRConsent(GDPREvents.CONSENT_TYPE.DENIED);
                    Sequence.Run(Close, .2f);
                });
            }

            if (CloseButton != null)
            {
                CloseButton.onClick.RemoveAllListeners();
                CloseButton.onClick.AddListener(() =>
                {        
                    if (_closePromise.CurState != PromiseState.Pending) return;
                    // Closing without a choice rejects the popup's promise and records the consent
                    // as unknown.
                    _closePromise.Reject(new System.Exception("No status defined."));
                    AdsCenter.Instance.SetGDPRConsent(GDPREvents.CONSENT_TYPE.UNKNOWN);
                    Sequence.Run(Close, .2f);
                });
            }

            if (PrivacyButton != null)
            {
                PrivacyButton.onClick.RemoveAllListeners();
                PrivacyButton.onClick.AddListener(() =>
                {
                    // Opens the privacy page and leaves the popup and its promise as they are.
                    Application.OpenURL(PrivacyURL);
                });
            }
        }

        /// <summary>
        /// Without an animator the popup goes at once; with one, the close trigger fires and
        /// destruction waits one second so the animation can play.
        /// </summary>
        private void Close()
        {
            if (Animator == null)
            {
                Destroy(gameObject);
                return;
            }

            Animator.SetTrigger(AnimatorCloseTrigger);
            Sequence.Run(() => Destroy(gameObject), 1f);
        }
    }
}
