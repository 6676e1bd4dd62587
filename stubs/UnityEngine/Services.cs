// Stand-in for the engine's (Unity's) global services: Time, Debug, Random, Input, Screen, Application,
// PlayerPrefs (kept in a file), Resources, Gizmos and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Unity caps deltaTime at Time.maximumDeltaTime. This stub has no cap, so one large
            // step passes straight through to deltaTime and time.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// This is always true here, whereas Unity returns false in release builds.
        /// </summary>
        public static bool isDebugBuild => true;

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            if (type == LogType.Error || type == LogType.Exception) EngineHost.Errors.Add(text);
            if (EngineHost.EchoLog) Console.WriteLine("[" + type + "] " + text);
            Application.RaiseLog(text, type);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// The same seed does not give the same sequence here as in Unity, whose generator is not
        /// System.Random. Seeded results therefore differ between the two.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);

        /// <summary>Max is exclusive (min when max &lt;= min).</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

        /// <summary>Max is inclusive.</summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static float value => (float)random.NextDouble();

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1e-6f);
                return v.normalized;
            }
        }

        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Mouse0 = 323 }

    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static bool clickPending, clickNow;

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Only the left button is ever reported here. Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && clickNow;

        internal static void Press(KeyCode key) => pending.Add(key);

        internal static void Click(Vector3 position)
        {
            mousePosition = position;
            clickPending = true;
        }

        internal static void BeginFrame()
        {
            (down, pending) = (pending, down);
            pending.Clear();
            clickNow = clickPending;
            clickPending = false;
        }

        internal static void EndFrame()
        {
            down.Clear();
            clickNow = false;
        }

        internal static void Reset()
        {
            pending.Clear();
            down.Clear();
            clickPending = clickNow = false;
            multiTouchEnabled = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's width and height are read-only and report the real window size. In this stub
        /// they are settable fixed values.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        /// <summary>Frames per second the game asks for; the mobile default of 30 until set.</summary>
        public static int targetFrameRate { get; set; } = 30;
        /// <summary>
        /// In Unity this is read-only and comes from the player settings. Here it is settable and
        /// starts as a fixed string.
        /// </summary>
        public static string version { get; set; } = "1.0.0";

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Unity passes the stack trace as the second argument. This stub always passes an empty
        /// string.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        internal static void Reset() => logMessageReceived = null;

        /// <summary>The game's data folder: STREAMING_ASSETS_PATH, else the nearest "data" folder above the working or program folder.</summary>
        public static string streamingAssetsPath =>
            Environment.GetEnvironmentVariable("STREAMING_ASSETS_PATH") ?? FindUp("data") ?? Path.GetFullPath("data");

        /// <summary>Where PlayerPrefs are kept: PERSISTENT_DATA_PATH, else a folder in the temporary folder.</summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "game-player");

        /// <summary>The nearest file or folder of that name above the working or program folder, or null.</summary>
        internal static string FindUp(string path)
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Path.Exists(Path.Combine(d.FullName, path))) return Path.Combine(d.FullName, path);
            return null;
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string english = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                // Only the first word of the culture's English name is matched, so a Chinese
                // culture gives Chinese rather than ChineseSimplified or ChineseTraditional. An
                // unmatched name gives English, where Unity reports Unknown.
                return Enum.TryParse(english, out SystemLanguage lang) ? lang : SystemLanguage.English;
            }
        }
    }

    /// <summary>Preferences kept in playerprefs.json under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            // Every Set call writes the whole file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue;
        /// <summary>
        /// Unity returns the default when a key holds a different type. Here Convert.ToInt32
        /// converts the stored value, and it throws when that value is a string that is not a
        /// number.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    /// <summary>Loads the assets the host registered by name.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => EngineHost.GetAsset<T>(path);
        public static Object Load(string path) => EngineHost.GetAsset<Object>(path);
    }

    /// <summary>Editor drawing; nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
