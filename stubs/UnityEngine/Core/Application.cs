// Stand-in for UnityEngine.Application (Unity engine): paths (env vars may redirect them), log event, quit request and held settings.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        static string versionField;

        /// <summary>GAME_PERSISTENT_DATA_PATH if set (read at every access), else a folder under the user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "KitchenGame");
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/').TrimEnd('/');
            }
        }

        /// <summary>GAME_STREAMING_ASSETS_PATH if set, else StreamingAssets beside the program.</summary>
        public static string streamingAssetsPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
                return path.Replace('\\', '/').TrimEnd('/');
            }
        }

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data").Replace('\\', '/');

        public static bool isPlaying => true;

        /// <summary>The text of Resources "version" unless set.</summary>
        public static string version
        {
            get
            {
                if (versionField == null)
                {
                    var text = Resources.Load("version") as TextAsset;
                    versionField = text != null ? text.text.Trim() : "1.0";
                }
                return versionField;
            }
            set => versionField = value;
        }

        /// <summary>True once Quit was called; the host decides when to stop.</summary>
        public static bool isQuitRequested { get; private set; }

        /// <summary>The last URL OpenURL was asked to open.</summary>
        public static string lastOpenedURL { get; private set; }

        public static void Quit() => Quit(0);

        public static void Quit(int exitCode)
        {
            if (isQuitRequested) return;
            isQuitRequested = true;
            quitting?.Invoke();
            Engine.Quit();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // Engine.Reset: handlers the dropped objects added go too.
        internal static void Reset()
        {
            logMessageReceived = null;
            quitting = null;
            isQuitRequested = false;
            versionField = null;
            lastOpenedURL = null;
        }
    }
}
