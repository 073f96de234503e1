// Stand-in for the Unity engine's Time, Input, KeyCode and Gyroscope (not Unity's code): the clock the host
// advances by frames of 1/60 s, and the touch, keys and gyro of the stand-in device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_Fixed;
        private static float s_Delta, s_UnscaledDelta, s_TimeScale = 1f;

        /// <summary>Game time; in FixedUpdate, the fixed step's time.</summary>
        public static float time => (float)(Engine.InFixed ? s_Fixed : s_Time);
        public static float deltaTime => Engine.InFixed ? fixedDeltaTime : s_Delta;
        public static float unscaledTime => (float)s_Unscaled;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }
        public static int frameCount { get; private set; }

        internal static void Advance(float realDelta)
        {
            frameCount++;
            s_UnscaledDelta = realDelta;
            s_Delta = realDelta * s_TimeScale;
            s_Unscaled += realDelta;
            s_Time += s_Delta;
        }

        internal static void Reset()
        {
            (s_Time, s_Unscaled, s_Fixed, s_Delta, s_UnscaledDelta, s_TimeScale, frameCount, fixedDeltaTime) = (0, 0, 0, 0f, 0f, 1f, 0, 0.02f);
        }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27
    }

    /// <summary>The stand-in device lies still: no rotation.</summary>
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRateUnbiased { get; }
    }

    /// <summary>One touch, as mouse button 0, and keys, set by the host.</summary>
    public static class Input
    {
        private enum Kind { Move, Down, Up, Key }
        private static readonly Queue<(Kind kind, Vector3 position, KeyCode key)> s_Queue = new Queue<(Kind, Vector3, KeyCode)>();
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static bool s_Held, s_Down;
        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        internal static void Press(float x, float y) => s_Queue.Enqueue((Kind.Down, new Vector3(x, y, 0f), KeyCode.None));
        internal static void Move(float x, float y) => s_Queue.Enqueue((Kind.Move, new Vector3(x, y, 0f), KeyCode.None));
        internal static void Release() => s_Queue.Enqueue((Kind.Up, default, KeyCode.None));
        internal static void Key(KeyCode key) => s_Queue.Enqueue((Kind.Key, default, key));

        /// <summary>Applies the next queued event (one a frame, in order). A key is down for one frame.</summary>
        internal static void BeginFrame()
        {
            s_Down = false;
            s_KeysDown.Clear();
            if (s_Queue.Count == 0) return;
            var (kind, position, key) = s_Queue.Dequeue();
            if (kind == Kind.Move || kind == Kind.Down) mousePosition = position;
            if (kind == Kind.Down) (s_Down, s_Held) = (!s_Held, true);
            if (kind == Kind.Up) s_Held = false;
            if (kind == Kind.Key) s_KeysDown.Add(key);
        }

        internal static void Reset()
        {
            s_Queue.Clear();
            s_KeysDown.Clear();
            (s_Held, s_Down, mousePosition, multiTouchEnabled, gyro) = (false, false, Vector3.zero, true, new Gyroscope());
        }
    }
}
