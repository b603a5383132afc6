// Stand-in for Unity's Debug, Application and Screen (headless: logs to stdout).
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum RuntimePlatform { Android = 11 }
    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static class Debug
    {
        static void Emit(string line, string condition, string trace, LogType type)
        {
            Console.WriteLine(line);
            Application.Raise(condition, trace, type);
        }
        public static void Log(object message) { var s = message?.ToString() ?? "Null"; Emit(s, s, "", LogType.Log); }
        public static void LogWarning(object message) { var s = message?.ToString() ?? "Null"; Emit("warning: " + s, s, "", LogType.Warning); }
        public static void LogError(object message) { var s = message?.ToString() ?? "Null"; Emit("error: " + s, s, "", LogType.Error); }
        public static void LogException(Exception e) { var s = e.GetType().Name + ": " + e.Message; Emit("exception: " + s, s, e.StackTrace ?? "", LogType.Exception); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string c, string t, LogType type) => logMessageReceived?.Invoke(c, t, type);

        /// <summary>
        /// Always reports Android, whatever machine runs the code; Unity reports the platform that
        /// is actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        /// <summary>
        /// Only sets a flag for the host loop to read; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

        public static string dataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (!string.IsNullOrEmpty(env)) return env;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        var p = Path.Combine(d.FullName, "Fitting", "Data");
                        if (Directory.Exists(p)) return p;
                    }
                return Path.Combine(Directory.GetCurrentDirectory(), "Data");
            }
        }

        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "fitting-persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// Encodes a newly created texture of screen size, not the rendered frame that Unity
        /// captures.
        /// </summary>
        public static void CaptureScreenshot(string filename) =>
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new Texture2D(Screen.width, Screen.height).EncodeToPNG());
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }
}
