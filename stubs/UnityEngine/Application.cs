// Stand-in for UnityEngine.Application, Screen and SystemInfo: the persistent data folder is ./persistent (or the
// folder that PERSISTENT_DATA_PATH names); Quit ends the player's run.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string temporaryCachePath => Path.GetTempPath();
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string version => "1.0.0";
        public static string identifier => "com.hexagon.puzzlerpg";
        public static string productName => "Hexagon Puzzle RPG";
        public static string companyName => "";
        public static string unityVersion => "stand-in";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// Settable and fixed at Korean here. Unity reads the device's language, and the property
        /// there is read-only.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Korean;
        /// <summary>
        /// Always unreachable here. Unity reports the device's actual network state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.NotReachable;
        /// <summary>Set by Quit: the player stops reading input.</summary>
        public static bool QuitRequested { get; internal set; }
        public static event Action quitting;
        public static void Quit() { Debug.Log("Application.Quit"); QuitRequested = true; quitting?.Invoke(); }
        /// <summary>
        /// The exit code is dropped here. Unity's Quit(int) passes it on as the process exit code.
        /// </summary>
        public static void Quit(int exitCode) => Quit();
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi => 320f;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public static class SystemInfo
    {
        /// <summary>
        /// The machine name here, not an identifier generated for the device as in Unity.
        /// </summary>
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string deviceModel => "PC";
        public static string operatingSystem => Environment.OSVersion.ToString();
    }
}
