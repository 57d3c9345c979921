// Stand-in for Unity's Application: the paths of the game's data (dataPath: the repo's
// Assets/ folder; persistentDataPath: a data folder), the platform, quitting and the log
// callbacks.
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        static string data, persistent;
        static LogCallback callbacks;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static string dataPath { get { Paths(); return data; } }

        public static string persistentDataPath { get { Paths(); return persistent; } }

        /// <summary>
        /// Unlike Unity, where the platform chooses the cache folder, this is a Cache folder inside
        /// persistentDataPath, which SetPaths creates with it.
        /// </summary>
        public static string temporaryCachePath { get { Paths(); return persistent + "/Cache"; } }

        public static string streamingAssetsPath { get { Paths(); return data + "/StreamingAssets"; } }

        static void Paths()
        {
            if (data == null) SetPaths(null, null);
        }

        // null: the Assets/ folder found upwards from the current directory, then from the
        // program's folder; data/ beside it.
        internal static void SetPaths(string dataPath, string persistentDataPath)
        {
            dataPath = dataPath ?? FindAssets(Directory.GetCurrentDirectory()) ?? FindAssets(AppContext.BaseDirectory)
                ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
            data = Path.GetFullPath(dataPath).Replace('\\', '/').TrimEnd('/');
            persistentDataPath = persistentDataPath ?? Path.Combine(Path.GetDirectoryName(data), "data");
            persistent = Path.GetFullPath(persistentDataPath).Replace('\\', '/').TrimEnd('/');
            Directory.CreateDirectory(persistent);
            Directory.CreateDirectory(persistent + "/Cache");
        }

        static string FindAssets(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return Path.Combine(d.FullName, "Assets");
            return null;
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isPlaying { get { return true; } }

        public static bool isEditor { get { return false; } }

        /// <summary>
        /// Only stored here; nothing reads it, while in Unity it decides whether the player keeps
        /// running without focus.
        /// </summary>
        public static bool runInBackground { get; set; }

        public static NetworkReachability internetReachability
        {
            // Any available network interface counts as a local area network; the enum here lacks
            // Unity's ReachableViaCarrierDataNetwork.
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        // Ends EngineLoop.Run after the current frame.
        public static void Quit() { EngineLoop.QuitRequested = true; }

        // No browser: the address is logged.
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        // Nothing is drawn, so there is no screen to capture.
        public static void CaptureScreenshot(string filename) { }

        public static void RegisterLogCallback(LogCallback handler) { callbacks = handler; }

        internal static void Logged(string condition, string stackTrace, LogType type) { callbacks?.Invoke(condition, stackTrace, type); }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
}
