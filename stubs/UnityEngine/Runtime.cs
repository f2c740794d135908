// Stand-in for UnityEngine's runtime services: Time (fixed 1/60 s frames), Screen, Application, Debug,
// PlayerPrefs (one JSON file under persistentDataPath), Resources (src/Assets/Resources), JsonUtility
// (through Newtonsoft.Json), QualitySettings the legacy Input and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime => time;
        public static float realtimeSinceStartup => unscaledTime;
        internal static float levelLoadTime;
        /// <summary>Seconds since the active scene was loaded.</summary>
        public static float timeSinceLevelLoad => time - levelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f; frameCount = 0; deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
        }
    }

    public static class QualitySettings
    {
        /// <summary>Frames to wait for the screen's refresh; 0 lets targetFrameRate rule.</summary>
        public static int vSyncCount = 1;
    }

    /// <summary>The window: its size and mode are kept in PlayerPrefs, as Unity's player keeps them.</summary>
    public static class Screen
    {
        public static int width => PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920);
        public static int height => PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080);
        public static bool fullScreen { get => PlayerPrefs.GetInt("Screenmanager Fullscreen mode", 1) == 1; set => PlayerPrefs.SetInt("Screenmanager Fullscreen mode", value ? 1 : 0); }
        /// <summary>The part of the screen no notch or bar covers: all of it here.</summary>
        public static Rect safeArea => new Rect(0, 0, width, height);
        /// <summary>The display's modes, smallest first.</summary>
        public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 } };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            PlayerPrefs.SetInt("Screenmanager Resolution Width", width);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", height);
            fullScreen = fullscreen;
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public enum RuntimePlatform { WindowsEditor, WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer }

    public enum SystemLanguage { Chinese, English, Finnish, French, German, Italian, Japanese, Polish, Portuguese, Russian, Spanish, Turkish, Ukrainian, ChineseSimplified, ChineseTraditional, Unknown }

    /// <summary>The script's messages also run in the Unity editor; nothing changes here.</summary>
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isMobilePlatform => false;
        /// <summary>The player runs outside the Unity editor.</summary>
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>Ends the run after this frame; OnApplicationQuit reaches every script first.</summary>
        public static void Quit() => Engine.Quit();
        /// <summary>From the LANGUAGE setting of the environment (e.g. "fr_FR.UTF-8"), English when unset.</summary>
        public static SystemLanguage systemLanguage => (Environment.GetEnvironmentVariable("LANGUAGE") ?? Environment.GetEnvironmentVariable("LANG") ?? "en") switch
        {
            var l when l.StartsWith("zh_TW") || l.StartsWith("zh_HK") => SystemLanguage.ChineseTraditional,
            var l when l.StartsWith("zh") => SystemLanguage.ChineseSimplified,
            var l when l.StartsWith("fr") => SystemLanguage.French,
            var l when l.StartsWith("de") => SystemLanguage.German,
            var l when l.StartsWith("es") => SystemLanguage.Spanish,
            var l when l.StartsWith("ru") => SystemLanguage.Russian,
            var l when l.StartsWith("ja") => SystemLanguage.Japanese,
            var l when l.StartsWith("pl") => SystemLanguage.Polish,
            var l when l.StartsWith("uk") => SystemLanguage.Ukrainian,
            var l when l.StartsWith("it") => SystemLanguage.Italian,
            var l when l.StartsWith("pt") => SystemLanguage.Portuguese,
            _ => SystemLanguage.English,
        };
        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The game's version as the player build would report it.</summary>
        public static string version => "1.0";
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every line logged, for the host's output and the tests.</summary>
        public static event Action<string, LogType> logged;

        static void Write(object message, LogType type)
        {
            string line = type switch
            {
                LogType.Warning => "Warning: " + message,
                LogType.Error or LogType.Exception => "Error: " + message,
                _ => message?.ToString()
            };
            Console.WriteLine(line);
            logged?.Invoke(message?.ToString(), type);
        }

        public static void Log(object message) => Write(message, LogType.Log);
        public static void LogWarning(object message) => Write(message, LogType.Warning);
        public static void LogError(object message) => Write(message, LogType.Error);
        public static void LogException(Exception exception) => Write(exception, LogType.Exception);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, object>();
                return values;
            }
        }

        internal static void Reload() => values = null;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? Convert.ToString(v) : defaultValue;
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) ? Convert.ToSingle(v) : defaultValue;
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
    }

    /// <summary>The legacy input manager: mouse buttons pressed this frame, as the host or a test presses them.</summary>
    public static class Input
    {
        static readonly HashSet<int> pressed = new HashSet<int>();
        static int pressFrame = -1;

        public static void PressMouseButton(int button)
        {
            if (pressFrame != Time.frameCount + 1) pressed.Clear();
            pressFrame = Time.frameCount + 1;
            pressed.Add(button);
        }

        public static bool GetMouseButtonDown(int button) => pressFrame == Time.frameCount && pressed.Contains(button);

        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>A mouse button is held on the one mouse the input system reads too.</summary>
        public static bool GetMouseButton(int button) => (button == 0 ? InputSystem.Mouse.current.leftButton : InputSystem.Mouse.current.rightButton).isPressed;
        public static void HoldKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>An axis ("Mouse ScrollWheel"...) keeps the value the host or a test gives it.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
        internal static void Reset() { keys.Clear(); axes.Clear(); }
        /// <summary>Where the mouse is, in pixels, as the host or a test moves it.</summary>
        public static Vector3 mousePosition => InputSystem.Mouse.current.position.ReadValue();
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType => Application.isMobilePlatform ? DeviceType.Handheld : DeviceType.Desktop;
    }

    public enum KeyCode { None, LeftShift, RightShift, LeftControl, RightControl, LeftAlt, Escape, Space, Return }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public byte[] bytes { get; }

        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
            text = System.Text.Encoding.UTF8.GetString(bytes);
        }
    }

    /// <summary>Loads from src/Assets/Resources, found from the working folder or the program's folder upwards.</summary>
    public static class Resources
    {
        static string Root()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "src", "Assets", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            string root = Root();
            if (root == null) return null;
            string folder = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(folder)) return null;
            foreach (var file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                if (typeof(T) == typeof(TextAsset)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) } as T;
            }
            return null;
        }

        /// <summary>Every loaded object of the type, active or not.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.Live<T>(true).ToArray();
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.Live<Object>(true).Where(type.IsInstanceOfType).ToArray();

        /// <summary>Every asset of type T in the folder, by name; a ScriptableObject is kept as a .json file of its fields.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Root() == null ? null : Path.Combine(Root(), path);
            if (folder == null || !Directory.Exists(folder)) return new T[0];
            var assets = new List<T>();
            string[] files = Directory.GetFiles(folder, "*.json");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var file in files)
            {
                T asset = JsonConvert.DeserializeObject<T>(File.ReadAllText(file));
                asset.name = Path.GetFileNameWithoutExtension(file);
                assets.Add(asset);
            }
            return assets.ToArray();
        }
    }

    /// <summary>JSON of an object's data, through Newtonsoft.Json; as in Unity, no object gives an empty string.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj);
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>The field's name in older scene files.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public readonly string oldName;
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
    }
}
