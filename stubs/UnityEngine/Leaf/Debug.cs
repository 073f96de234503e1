// Stand-in for the Unity engine's Debug (not Unity's code): messages go to the device's log, the file
// <persistentDataPath>/log.txt, one "[Log] ...", "[Warning] ..." or "[Error] ..." entry each; never to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object Gate = new object();

        public static void Log(object message) => Write("[Log] " + Text(message));
        public static void LogWarning(object message) => Write("[Warning] " + Text(message));
        public static void LogError(object message) => Write("[Error] " + Text(message));
        public static void LogException(Exception exception) => LogError(exception);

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
