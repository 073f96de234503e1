// Stand-in for the Unity engine's Application, Screen, SystemInfo, Handheld and AndroidJavaClass/Object
// (not Unity's code): a plain Android phone whose data folder is a directory of this machine and whose
// device calls (open a link, vibrate, Java calls, quit) are recorded in the log as "[Device] ..." lines.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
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
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version { get; internal set; } = "1.0";
        public static string identifier { get; internal set; } = "com.alrenor.stickmansnowride";
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;

        /// <summary>Set once Quit was called (the host decides when the run ends).</summary>
        internal static bool QuitRequested { get; set; }

        public static void OpenURL(string url) => Debug.Write("[Device] OpenURL " + url);

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            QuitRequested = true;
            Debug.Write("[Device] Quit" + (exitCode == 0 ? "" : " " + exitCode));
        }
    }

    /// <summary>The phone's screen in pixels, portrait 1080x1920 at 420 dpi unless the host sets another.</summary>
    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        public static float dpi { get; internal set; } = 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class SystemInfo
    {
        private static string _idPath;
        private static string _id;

        public static bool supportsGyroscope { get; internal set; }
        public static string deviceModel { get; internal set; } = "Stand-in Android phone";
        public static string operatingSystem { get; internal set; } = "Android OS 10 / API-29";

        /// <summary>An id made once per data folder and kept in it, so it stays the same across runs.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "device_id.txt");
                if (path != _idPath)
                {
                    if (!File.Exists(path))
                    {
                        File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                    }
                    _id = File.ReadAllText(path).Trim();
                    _idPath = path;
                }
                return _id;
            }
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Write("[Device] Vibrate");
    }

    /// <summary>A Java object on the phone: calls are recorded in the log and return the type's default.</summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;
        private bool _disposed;

        public AndroidJavaObject(string className, params object[] args) : this(className)
        {
            Record("new " + className + "(" + Format(args) + ")");
        }

        private protected AndroidJavaObject(string className) => _className = className;

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public void CallStatic(string methodName, params object[] args) => CallStatic<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Invoke<T>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Invoke<T>(methodName, args);

        public T GetStatic<T>(string fieldName)
        {
            Record(_className + "." + fieldName);
            return Result<T>(fieldName);
        }

        private T Invoke<T>(string methodName, object[] args)
        {
            Record(_className + "." + methodName + "(" + Format(args) + ")");
            return Result<T>(methodName);
        }

        /// <summary>A Java object result is a new stand-in object (so calls can go on); anything else is default.</summary>
        private T Result<T>(string member)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T) (object) new AndroidJavaObject(_className + "." + member) : default;
        }

        private void Record(string call)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(_className);
            }
            Debug.Write("[Device] " + call);
        }

        private static string Format(object[] args)
        {
            return args == null ? "" : string.Join(", ", args.Select(a => a == null ? "null" : a is string s ? "\"" + s + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture)));
        }

        public void Dispose() => _disposed = true;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
