// Stand-in for the Unity engine's runtime services: Time on a fixed step, Input that the host sets,
// Debug logging, Application, PlayerPrefs kept in a file, Screen and Cursor values, inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// This stub's time does not change inside a fixed step; Unity returns fixedTime when time
        /// is read during FixedUpdate.
        /// </summary>
        public static float time { get; private set; }
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : unscaledDeltaTime * timeScale;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = Engine.FrameStep;
        public static float fixedTime { get; private set; }
        /// <summary>
        /// This stub advances this value only when a frame is stepped, like unscaledTime; Unity's
        /// realtimeSinceStartup follows wall-clock time even between frames.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep { get; internal set; }

        internal static void Reset()
        {
            time = unscaledTime = unscaledDeltaTime = fixedTime = 0; frameCount = 0; timeScale = 1f;
            fixedDeltaTime = Engine.FrameStep; inFixedTimeStep = false;
        }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            time += dt * timeScale;
        }
        internal static void StepFixed()
        {
            fixedTime += fixedDeltaTime;
            inFixedTimeStep = true;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, LeftCommand = 310,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    /// <summary>Keys, mouse buttons, axes and the mouse position are what the host sets; a frame reads them.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> wanted = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(),
            down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>(), nextAxes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        /// <summary>The host's part: a key or mouse button goes down or up from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool pressed) { if (pressed) wanted.Add(key); else wanted.Remove(key); }
        /// <summary>The host's part: an axis value (Mouse X, Mouse Y, Mouse ScrollWheel ...) for the next frame only.</summary>
        public static void SetAxis(string axis, float value) => nextAxes[axis] = value;

        internal static void Reset() { wanted.Clear(); held.Clear(); down.Clear(); up.Clear(); axes.Clear(); nextAxes.Clear(); mousePosition = Vector3.zero; }
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in wanted) if (!held.Contains(k)) down.Add(k);
            foreach (var k in held) if (!wanted.Contains(k)) up.Add(k);
            held.Clear(); held.UnionWith(wanted);
            axes.Clear();
            foreach (var kv in nextAxes) axes[kv.Key] = kv.Value;
            nextAxes.Clear();
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>Horizontal and Vertical come from the arrows and WASD; other axes are what the host set for this frame.</summary>
        public static float GetAxis(string name)
        {
            float Keys(KeyCode pos, KeyCode neg, KeyCode pos2, KeyCode neg2) =>
                (GetKey(pos) || GetKey(pos2) ? 1f : 0f) - (GetKey(neg) || GetKey(neg2) ? 1f : 0f);
            // This stub gives exactly -1, 0 or 1 from the keys; Unity's default Horizontal and
            // Vertical axes ramp smoothly towards those values over several frames.
            if (name == "Horizontal" && !axes.ContainsKey(name)) return Keys(KeyCode.D, KeyCode.A, KeyCode.RightArrow, KeyCode.LeftArrow);
            if (name == "Vertical" && !axes.ContainsKey(name)) return Keys(KeyCode.W, KeyCode.S, KeyCode.UpArrow, KeyCode.DownArrow);
            // An axis name the host never set reads as 0 in this stub, where Unity throws
            // ArgumentException for an axis not set up in its input settings.
            return axes.TryGetValue(name, out var v) ? v : 0f;
        }
    }

    public enum LogType { Error, Warning = 2, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        /// <summary>
        /// Log, warning and error calls reach logMessageReceived with an empty stack trace in this
        /// stub; Unity passes the calling stack.
        /// </summary>
        static void Write(object message, LogType type) => Application.Log(message?.ToString() ?? "Null", "", type);
    }

    public enum SystemLanguage { English = 10, Belarusian = 3, Russian = 30, Ukrainian = 38, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Log(string condition, string stack, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stack, type);
            else Console.WriteLine((type == LogType.Log ? "" : type + ": ") + condition);
        }

        /// <summary>From the environment variable UNITY_PERSISTENT_DATA_PATH when set, else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".raft-survival");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static bool isPlaying => Engine.Running;
        /// <summary>From the environment variable UNITY_SYSTEM_LANGUAGE when set (a SystemLanguage name), else English.</summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse<SystemLanguage>(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE") ?? "", out var l) ? l : SystemLanguage.English;
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath; each change is written at once.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                        values[kv.Key] = kv.Value is long l ? (int)l : kv.Value is double d ? (float)d : kv.Value;
                return values;
            }
        }
        internal static void Reload() => values = null;
        static void Set(string key, object value)
        {
            if (Values.TryGetValue(key, out var old) && Equals(old, value)) return;
            Values[key] = value;
            Save();
        }
        public static void Save() { if (values != null) File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented)); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
    }

    public static class Screen
    {
        /// <summary>
        /// These can be set in this stub and only hold fixed defaults; in Unity they are read-only
        /// and report the real screen.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 96f;
    }

    public enum CursorLockMode { None, Locked }
    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    // ---- inspector attributes (held, no editor) ----
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        /// <summary>
        /// This stub has only the one-type form; Unity's RequireComponent also takes two or three
        /// types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}
