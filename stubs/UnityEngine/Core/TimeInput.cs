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
        public static float fixedTime => (float)s_Fixed;
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = Math.Max(0f, value); }
        public static int frameCount { get; private set; }

        /// <summary>The frames' real time (simulated, so runs repeat).</summary>
        public static float realtimeSinceStartup => (float)s_Unscaled;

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
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    /// <summary>The stand-in device lies still: no rotation, gravity straight down.</summary>
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; internal set; } = Quaternion.identity;
        public Vector3 gravity { get; internal set; } = new Vector3(0f, -1f, 0f);
        public Vector3 rotationRate { get; internal set; }
        public Vector3 rotationRateUnbiased { get; internal set; }
        public Vector3 userAcceleration { get; internal set; }
    }

    /// <summary>One touch, as mouse button 0, and keys, set by the host.</summary>
    public static class Input
    {
        private enum Kind { Move, Down, Up, Key }
        private static readonly Queue<(Kind kind, Vector3 position, KeyCode key)> s_Queue = new Queue<(Kind, Vector3, KeyCode)>();
        private static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>(), s_KeysDown = new HashSet<KeyCode>(), s_KeysUp = new HashSet<KeyCode>();
        private static bool s_Held, s_Down, s_Up;
        public static Vector3 mousePosition { get; private set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static bool GetMouseButton(int button) => button == 0 && s_Held;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static bool GetKey(KeyCode key) => s_Keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_KeysUp.Contains(key);
        internal static void Press(float x, float y) => s_Queue.Enqueue((Kind.Down, new Vector3(x, y, 0f), KeyCode.None));
        internal static void Move(float x, float y) => s_Queue.Enqueue((Kind.Move, new Vector3(x, y, 0f), KeyCode.None));
        internal static void Release() => s_Queue.Enqueue((Kind.Up, default, KeyCode.None));
        internal static void Key(KeyCode key) => s_Queue.Enqueue((Kind.Key, default, key));

        /// <summary>Applies the next queued event (one a frame, in order). A key is down for one frame, up the next.</summary>
        internal static void BeginFrame()
        {
            s_Down = s_Up = false;
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            s_KeysUp.UnionWith(s_Keys);
            s_Keys.Clear();
            if (s_Queue.Count == 0) return;
            var (kind, position, key) = s_Queue.Dequeue();
            if (kind == Kind.Move || kind == Kind.Down) mousePosition = position;
            if (kind == Kind.Down) (s_Down, s_Held) = (!s_Held, true);
            if (kind == Kind.Up) (s_Up, s_Held) = (s_Held, false);
            if (kind == Kind.Key) s_Keys.Add(key);
            s_KeysDown.UnionWith(s_Keys);
        }

        internal static void Reset()
        {
            s_Queue.Clear();
            s_Keys.Clear();
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            (s_Held, s_Down, s_Up, mousePosition, multiTouchEnabled, gyro) = (false, false, false, Vector3.zero, true, new Gyroscope());
        }
    }
}
