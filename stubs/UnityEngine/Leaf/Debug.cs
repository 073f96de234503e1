// Stand-in for the Unity engine's Debug (not Unity's code): messages go to the device's log, the file
// <persistentDataPath>/log.txt, one "[Log] ...", "[Warning] ..." or "[Error] ..." entry each; never to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object Gate = new object();

        public static bool isDebugBuild => false;

        public static void Log(object message) => Write("[Log] " + Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write("[Warning] " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write("[Error] " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => LogError(exception);
        public static void LogException(Exception exception, Object context) => LogError(exception);

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                LogError("Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                LogError("Assertion failed: " + Text(message));
            }
        }

        /// <summary>Scene-view lines (editor only): nothing is drawn.</summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }

        private static string Text(object message) => message == null ? "Null" : message.ToString();

        /// <summary>Appends one entry to the log file (any thread).</summary>
        internal static void Write(string line)
        {
            lock (Gate)
            {
                var folder = Application.persistentDataPath;
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "log.txt"), line + "\n");
            }
        }
    }
}
