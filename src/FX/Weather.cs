/*
 * Drives fog distances from weather presets. Awake picks a random target preset and applies
 * startConfig at once. After "gamestart", Update blends fog start and end from startConfig toward
 * the target along interpolationCurve. Stop then applies the target exactly and disables the
 * component.
 */
using System.Collections.Generic;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Tools.Extensions;
using UnityEngine;

namespace FX {
    public class Weather : MonoBehaviour {
        [SerializeField]
        private float         startDuration;
        [SerializeField]
        private WeatherConfig startConfig;

        [SerializeField]
        private List<WeatherConfig> weathers;
        [SerializeField]
        private AnimationCurve      interpolationCurve;

        private WeatherConfig currentWeather;

        private float startTime;

        private bool isInterpolating;

        private void Awake() {
            startTime = Time.time;
            // Chooses the target before the first Update, since Update reads currentWeather.
            Randomize();
            ApplyWeather(startConfig);
            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("gamestart", gameObject, (_) => { isInterpolating = true; });
        }

        private void Update() {
            if (!isInterpolating) {
                return;
            }

            // Elapsed time counts from Awake, not from "gamestart". With startDuration 10 and the
            // game starting at 4 seconds, the curve is first sampled at 0.4.
            var diff = Time.time - startTime;
            var pos = diff / startDuration;

            pos = interpolationCurve.Evaluate(pos);

            RenderSettings.fogStartDistance = Mathf.Lerp(startConfig.fogStart, currentWeather.fogStart, pos);
            RenderSettings.fogEndDistance = Mathf.Lerp(startConfig.fogEnd, currentWeather.fogEnd, pos);

            // Completion is judged on the curve's output, not on raw time.
            if (pos >= 1) {
                Stop();
            }
        }

        private static void ApplyWeather(WeatherConfig weatherConfig) {
            RenderSettings.fogStartDistance = weatherConfig.fogStart;
            RenderSettings.fogEndDistance = weatherConfig.fogEnd;
        }

        private void Stop() {
            ApplyWeather(currentWeather);
            enabled = false;
        }

        public void Randomize() {
            currentWeather = weathers.RandomElement();
        }
    }

    [CreateAssetMenu]
    public class WeatherConfig : ScriptableObject {
        public float fogStart;
        public float fogEnd;
    }
}
