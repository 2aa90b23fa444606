// Unity engine stand-in: Application, RuntimePlatform, NetworkReachability, Screen, SleepTimeout,
// Debug (to standard error) and GUIUtility. The player stood in for is the game's own build, which is
// Android; the Android bridge still throws, as there is no Java VM here.
using System;
using System.IO;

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
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        private const string gameVersion = "1.0";

        // Set by Quit; the host ends when it sees it.
        public static bool quitRequested;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string version
        {
            get { return gameVersion; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }

        // GAME_DATA_DIR, or ./gamedata; created when missing.
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "gamedata") : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Always reports a local-area connection, whatever the network state. Unity reports the
        /// device's current reachability.
        /// </summary>
        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        /// <summary>
        /// Only prints the address to standard output. Unity opens it in the system's handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("open: " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>
        /// The fullscreen flag and refresh rate are ignored. Only the reported width and height
        /// change.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message == null ? "Null" : message.ToString());
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("warning: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("error: " + (message == null ? "Null" : message.ToString()));
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("exception: " + exception);
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Kept in memory only. Unity's property reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }
}
