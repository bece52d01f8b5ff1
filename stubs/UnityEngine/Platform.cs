// Stand-in for the Unity engine: the player's platform services (Application, Time, Input, Screen,
// PlayerPrefs, SystemInfo, Debug) and their enums. Time is simulated (EngineDriver moves it on by a
// fixed step a frame); folders are on this machine; the settings come from environment variables:
//   ENGINE_ROOT                  repository root (default: the folder above the program holding Game.csproj)
//   ENGINE_PERSISTENT_DATA_PATH  Application.persistentDataPath (default: <root>/.player-data/persistent)
//   ENGINE_DATA_PATH             Application.dataPath (default: <root>/.player-data/data)
//   ENGINE_WEB_ROOT              the folder that stands for the web (default: <root>/stubs/web)
//   ENGINE_SYSTEM_LANGUAGE       Application.systemLanguage, a SystemLanguage name (default: English)
//   ENGINE_DEVICE_ID             SystemInfo.deviceUniqueIdentifier (default: a fixed id)
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20,
        WP8Player = 21
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6,
        Czech = 7, Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13,
        French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25,
        Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
        Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        T = 116
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Application
    {
        internal static bool quitRequested;
        private static string persistentPath;
        private static string repositoryRoot;

        /// <summary>This build is for Android only.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        /// <summary>
        /// The value is stored but never used, and its default is 0 here rather than Unity's -1.
        /// </summary>
        public static int targetFrameRate { get; set; }

        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null) persistentPath = Setting("ENGINE_PERSISTENT_DATA_PATH") ?? Path.Combine(RepositoryRoot, ".player-data", "persistent");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
        }

        public static string dataPath
        {
            get
            {
                string path = Setting("ENGINE_DATA_PATH") ?? Path.Combine(RepositoryRoot, ".player-data", "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                string setting = Setting("ENGINE_SYSTEM_LANGUAGE");
                return setting != null && Enum.TryParse(setting, true, out language) ? language : SystemLanguage.English;
            }
        }

        /// <summary>Asks the player to exit (EngineDriver.QuitRequested).</summary>
        public static void Quit() { quitRequested = true; }

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for every Debug message.</summary>
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(object message, LogType type)
        {
            LogCallback handler = logMessageReceived;
            // The stack trace argument is always empty here, whereas Unity passes the message's
            // stack trace to the handlers.
            if (handler != null) handler(message == null ? "Null" : message.ToString(), string.Empty, type);
        }

        /// <summary>A null persistentDataPath goes back to the setting or the default folder.</summary>
        internal static void Reset(string persistentDataPath)
        {
            quitRequested = false;
            persistentPath = persistentDataPath;
        }

        internal static string Setting(string name)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        /// <summary>The folder holding Game.csproj, found upwards from the program's folder.</summary>
        internal static string RepositoryRoot
        {
            get
            {
                if (repositoryRoot != null) return repositoryRoot;
                repositoryRoot = Setting("ENGINE_ROOT");
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); repositoryRoot == null && d != null; d = d.Parent)
                {
                    if (File.Exists(Path.Combine(d.FullName, "Game.csproj"))) repositoryRoot = d.FullName;
                }
                if (repositoryRoot == null) repositoryRoot = Directory.GetCurrentDirectory();
                return repositoryRoot;
            }
        }
    }

    public static class Time
    {
        private static double seconds;

        public static float time { get { return (float)seconds; } }
        public static float deltaTime { get { return EngineDriver.FrameTime; } }
        public static int frameCount { get; private set; }

        internal static void Advance(double step)
        {
            frameCount++;
            seconds += step;
        }

        internal static void Reset()
        {
            seconds = 0;
            frameCount = 0;
        }
    }

    public static class Input
    {
        private static readonly Queue<KeyCode> presses = new Queue<KeyCode>();
        private static KeyCode down = KeyCode.None;
        private static KeyCode up = KeyCode.None;

        public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && key == up; }

        // The pointer is the player's taps: it rests where the last tap was, and a tap's button is
        // up (released) during the frame after it; no button is held.
        private static Vector3 pointer = Vector3.zero;
        private static bool releasing, released;

        public static Vector3 mousePosition { get { return pointer; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
        /// <summary>
        /// Every axis reads 0 here; Unity returns the input value and throws an ArgumentException
        /// for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        internal static void Press(KeyCode key) { presses.Enqueue(key); }

        internal static void Tap(Vector2 position)
        {
            pointer = position;
            releasing = true;
        }

        // A pressed key is down for one frame and up the next.
        internal static void BeginFrame()
        {
            up = down;
            down = KeyCode.None;
            released = releasing;
            releasing = false;
            if (up == KeyCode.None && presses.Count > 0) down = presses.Dequeue();
        }

        internal static void Reset()
        {
            presses.Clear();
            down = KeyCode.None;
            up = KeyCode.None;
            pointer = Vector3.zero;
            releasing = released = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 here, whereas Unity reports the actual screen or window
        /// resolution.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static bool fullScreen { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Application.Setting("ENGINE_DEVICE_ID") ?? "5f3c2b1a9e8d7c6b5a4f3e2d1c0b9a87"; } }
        public static string deviceModel { get { return "Stand-in Android device"; } }
        public static string operatingSystem { get { return "Android OS 8.0.0 / API-26"; } }
        public static string graphicsDeviceName { get { return "Stand-in GPU"; } }
    }

    /// <summary>Saved in playerprefs.json in Application.persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) ?? new Dictionary<string, JsonElement>()
                        : new Dictionary<string, JsonElement>();
                    loadedFrom = path;
                }
                return values;
            }
        }

        private static void Set(string key, JsonElement value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static void SetInt(string key, int value) { Set(key, JsonSerializer.SerializeToElement(value)); }

        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            int result;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out result) ? result : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static void SetString(string key, string value) { Set(key, JsonSerializer.SerializeToElement(value ?? string.Empty)); }

        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }

        internal static void Reset()
        {
            values = null;
            loadedFrom = null;
        }
    }

    /// <summary>Writes to stderr, so that stdout stays the screen.</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); Application.RaiseLog(message, LogType.Log); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); Application.RaiseLog(message, LogType.Warning); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); Application.RaiseLog(message, LogType.Error); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); Application.RaiseLog(exception, LogType.Exception); }
    }
}
