// Stand-in for the Unity engine's Application, Screen, SystemInfo, Handheld and AndroidJavaClass/Object
// (not Unity's code): a plain Android phone whose data folder is a directory of this machine and whose
// device calls (open a link, vibrate, Java calls) are recorded in the log as "[Device] ..." lines.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
    }

    public static class Application
    {
        private static string _persistentDataPath;
        private static string _createdPath;

        /// <summary>
        /// The app's data folder (created when read): set by the host; by default the GAME_DATA_PATH environment
        /// variable, else ".gamedata" in the current directory.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = _persistentDataPath ??= Environment.GetEnvironmentVariable("GAME_DATA_PATH") is string env && env.Length > 0
                    ? Path.GetFullPath(env)
                    : Path.Combine(Directory.GetCurrentDirectory(), ".gamedata");
                if (path != _createdPath)
                {
                    Directory.CreateDirectory(path);
                    _createdPath = path;
                }
                return path;
            }
            internal set => _persistentDataPath = value;
        }

        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;
        public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;

        public static void OpenURL(string url) => Debug.Write("[Device] OpenURL " + url);
    }

    /// <summary>The phone's screen in pixels, portrait 1080x1920 at 420 dpi.</summary>
    public static class Screen
    {
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
        public static float dpi { get; } = 420f;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Write("[Device] Vibrate");
    }

    /// <summary>A Java object on the phone: calls are recorded in the log.</summary>
    public class AndroidJavaObject
    {
        private readonly string _className;

        private protected AndroidJavaObject(string className) => _className = className;

        public void CallStatic(string methodName, params object[] args) =>
            Debug.Write("[Device] " + _className + "." + methodName + "(" + Format(args) + ")");

        private static string Format(object[] args)
        {
            return args == null ? "" : string.Join(", ", args.Select(a => a == null ? "null" : a is string s ? "\"" + s + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture)));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
