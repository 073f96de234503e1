using UnityEngine;

namespace AlreNor.Services.GameTools.FeedbackHaptic
{
    public static class FeedbackHapticHandler
    {
        /// <summary>
        /// The engine offers one vibration only, so every type vibrates the device once.
        /// </summary>
        public static void Trigger(FeedbackHapticType type)
        {
            Handheld.Vibrate();
        }
    }
}
