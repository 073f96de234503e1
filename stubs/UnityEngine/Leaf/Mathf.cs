// Stand-in for the Unity engine's Mathf (not Unity's code): float maths helpers, SmoothDamp as a critically
// damped spring.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float) Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static readonly float Epsilon = float.Epsilon;
        public static float Sqrt(float f) => (float) Math.Sqrt(f);
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;

        /// <summary>1 for zero and positive values, -1 for negative ones.</summary>
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static int RoundToInt(float f) => (int) Math.Round(f);
        public static float Floor(float f) => (float) Math.Floor(f);
        public static int CeilToInt(float f) => (int) Math.Ceiling(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;

        /// <summary>t wrapped into 0..length.</summary>
        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);

        /// <summary>Shortest signed difference in degrees from current to target (-180..180).</summary>
        public static float DeltaAngle(float current, float target)
        {
            var delta = Repeat(target - current, 360f);
            return delta > 180f ? delta - 360f : delta;
        }

        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        /// <summary>
        /// A critically damped spring (angular frequency 2 / smoothTime) moved on by deltaTime, solved exactly:
        /// with c the offset to the target and v the velocity, the offset after t is (c + (v + wc)t)e^(-wt).
        /// The offset is limited to maxSpeed * smoothTime, and the result never passes the target.
        /// </summary>
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime,
            float maxSpeed, float deltaTime)
        {
            smoothTime = Math.Max(0.0001f, smoothTime);
            var omega = 2f / smoothTime;
            var decay = (float) Math.Exp(-omega * deltaTime);
            var goal = target;
            var maxChange = maxSpeed * smoothTime;
            var change = Clamp(current - target, -maxChange, maxChange);
            target = current - change;
            var temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * decay;
            var output = target + (change + temp) * decay;
            if (goal - current > 0f == output > goal)
            {
                output = goal;
                currentVelocity = 0f;
            }
            return output;
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        /// <summary>SmoothDamp toward the target angle reached the short way round (the result is not wrapped).</summary>
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime,
            float maxSpeed, float deltaTime)
        {
            return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime, maxSpeed, deltaTime);
        }
    }
}
