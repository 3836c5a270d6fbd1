// Stand-in for the Unity engine: Application, Screen, Input, Time, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string persistentPath;
        static string dataDir;

        /// <summary>Where the game keeps its files; by default a fresh folder for each run. The host may set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unity's persistentDataPath is read-only and names one folder per app that
                // outlives the process; this stub makes a temp folder per process unless the host
                // assigns one, and assigning one also drops the cached PlayerPrefs.
                if (persistentPath == null)
                {
                    persistentPath = Path.Combine(Path.GetTempPath(), "unity-player-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(persistentPath);
                }
                return persistentPath;
            }
            set { persistentPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }

        /// <summary>The game's data folder: by default the repository's Assets folder. The host may set it.</summary>
        public static string dataPath
        {
            get
            {
                if (dataDir == null)
                {
                    for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                        if (File.Exists(Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) { dataDir = Path.Combine(d.FullName, "Assets"); break; }
                    if (dataDir == null) dataDir = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
                }
                return dataDir;
            }
            set { dataDir = value; }
        }

        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>
        /// Unity reports the platform and network state it actually runs with and offers no
        /// setters; here they are fixed defaults that the host can change.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "loader";
        /// <summary>Set once Quit was called.</summary>
        public static bool isQuitting { get; internal set; }
        /// <summary>The URLs the game asked to open, last one last.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        public static void LoadLevel(int index) { Engine.RequestLevel(index); }
        public static void LoadLevel(string name) { Engine.RequestLevel(Array.IndexOf(Engine.LevelNames, name)); }

        public static void Quit()
        {
            // Unity closes the player here (and ignores the call in the editor); this stub keeps
            // running and only logs the call and sets isQuitting.
            Debug.Log("Application.Quit");
            isQuitting = true;
        }

        public static void OpenURL(string url)
        {
            // Unity hands the URL to the system browser; here it is only logged and appended to
            // OpenedURLs.
            Debug.Log("Application.OpenURL " + url);
            OpenedURLs.Add(url);
        }
    }


    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static float dpi { get; set; } = 160f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }


    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, Q = 113, Menu = 319, Mouse0 = 323, Mouse1 = 324 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>();
        static int pressFrame = -1;

        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>Host: the key goes down in the next frame (GetKeyDown is true during that frame only).</summary>
        public static void PressKey(KeyCode key) { Expire(); down.Add(key); held.Add(key); pressFrame = Time.frameCount + 1; }
        /// <summary>Host: releases every key and button.</summary>
        public static void ReleaseAll() { down.Clear(); held.Clear(); buttonsDown.Clear(); }

        internal static void Reset() { ReleaseAll(); mousePosition = Vector3.zero; }

        static void Expire()
        {
            if (Time.frameCount > pressFrame) { down.Clear(); buttonsDown.Clear(); }
        }

        public static bool GetKeyDown(KeyCode key) { Expire(); return Time.frameCount == pressFrame && down.Contains(key); }
        /// <summary>
        /// Nothing in this stub ever adds a button to buttonsDown, so this is false in every frame,
        /// while Unity reports the frame a button went down.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { Expire(); return Time.frameCount == pressFrame && buttonsDown.Contains(button); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 1f / 30f;
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; } = 1f / 30f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static readonly object gate = new object();
        /// <summary>Every line logged since the last Engine.Reset, with its type.</summary>
        public static readonly List<KeyValuePair<LogType, string>> Lines = new List<KeyValuePair<LogType, string>>();
        /// <summary>Whether log lines are also printed to the console.</summary>
        public static bool ToConsole = true;


        static void Write(LogType type, string text)
        {
            lock (gate)
            {
                Lines.Add(new KeyValuePair<LogType, string>(type, text));
                if (ToConsole) (type == LogType.Log ? Console.Out : Console.Error).WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            }
        }

        internal static void Clear() { lock (gate) Lines.Clear(); }

        public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null"); }
        /// <summary>
        /// The context object is ignored; Unity's editor uses it to select that object when the log
        /// line is clicked.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null"); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null"); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString()); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
    }

    /// <summary>Player preferences, kept in a file under persistentDataPath so that a second start sees them.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Reload() { values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                values = new Dictionary<string, object>();
                loadedFrom = path;
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string[] p = line.Split(new[] { '\t' }, 3);
                        if (p.Length < 3) continue;
                        string key = Uri.UnescapeDataString(p[1]), raw = Uri.UnescapeDataString(p[2]);
                        values[key] = p[0] == "i" ? int.Parse(raw, CultureInfo.InvariantCulture) : (object)raw;
                    }
                return values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            var lines = Values.Select(p => (p.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t"
                + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class QualitySettings { public static int vSyncCount { get; set; } }

}
