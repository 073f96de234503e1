/*
 * Stores a haptics on/off flag under the "haptic" key, on by default. Heavy fires the ImpactLight
 * feedback type only while that flag is set.
 */
using AlreNor.Services.CustomUserData;

namespace FX {
    using UnityEngine;

    public static class Haptic {
        private const string KEY = "haptic";

        public static bool IsActive {
            get => DataSave.Get(KEY, true);
            set => DataSave.Set(KEY, value);
        }

        public static void Heavy() {
            if (!IsActive) {
                return;
            }

            AlreNor.Services.GameTools.FeedbackHaptic.FeedbackHapticHandler.Trigger(AlreNor.Services.GameTools.FeedbackHaptic.FeedbackHapticType.ImpactLight);
        }
    }
}
