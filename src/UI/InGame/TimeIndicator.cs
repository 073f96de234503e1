/*
 * Counts the seconds since Awake into the sibling Text each frame with two decimals, so 65.5 shows
 * as 65.50. A victory event disables the component, which stops Update, freezes the last value and
 * plays the timeblink animation.
 */
using AlreNor.Services.DevTools.EventListener;
using UE = UnityEngine;
using UnityUI = UnityEngine.UI;

namespace UI.InGame
{
    public class TimeIndicator : UE.MonoBehaviour
    {
        private float startTime;

        private void Awake()
        {
            startTime = UE.Time.time;
            EventListenerCenter.Default.SubscribeUntilDestroy("victory",
                                                              gameObject, (bool b) => { Stop(); }
                                                             );
        }

        private void Update()
        {
            var time = UE.Time.time - startTime;
            GetComponent<UnityUI.Text>().text = string.Format("{0:F2}", time);
        }

        private void Stop()
        {
            enabled = false;
            GetComponent<UE.Animator>().Play("timeblink", 0, 0f);
        }
    }
}
