// Stand-in for Unity's platform services: Application, SceneManager, PlayerPrefs (kept in a file),
// Resources (from the Resources folder beside the build), Debug (the console), Screen, SystemInfo
// and Input (keys, buttons, axes, touches, gyro and orientation set by the host or a test).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
        French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish,
        Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor { get; set; }
        public static string version { get; set; } = "1.0";
        public static string companyName { get; set; } = "company";
        public static string productName { get; set; } = "product";
        public static string bundleIdentifier { get; set; } = "com.example.vr.cinemafree";
        public static string identifier { get { return bundleIdentifier; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Always true here; Unity gives false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        // Every address opened, in order (the phone would hand it to the browser or the store).
        public static readonly List<string> OpenedURLs = new List<string>();
        public static void OpenURL(string url) { OpenedURLs.Add(url); Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { Engine.Quit(); }

        public static void LoadLevel(string name) { Engine.QueueScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueSceneAsync(name); }
    }

    namespace SceneManagement
    {
        public static class SceneManager
        {
            public static void LoadScene(string name) { Engine.QueueScene(name); }
        }
    }

    public static class PlayerPrefs
    {
        // The file named by the UNITY_PLAYERPREFS setting; tests point it at a temporary file.
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string loadedFrom;
        public static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(Path.GetTempPath(), "unity-playerprefs.txt"); }
        }
        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    values.Clear();
                    loadedFrom = FilePath;
                    if (File.Exists(loadedFrom))
                        foreach (var line in File.ReadAllLines(loadedFrom))
                        {
                            var i = line.IndexOf('=');
                            if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                        }
                }
                return values;
            }
        }
        static void Write() { File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value))); }
        /// <summary>
        /// Each set rewrites the whole file at once, where Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, string value) { lock (values) { Values[key] = value; Write(); } }
        static string Get(string key) { lock (values) { string v; return Values.TryGetValue(key, out v) ? v : null; } }

        public static void SetInt(string key, int value) { Set(key, "i" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s" + value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            var v = Get(key);
            return v != null && v[0] == 'i' ? int.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var v = Get(key);
            return v != null && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            var v = Get(key);
            return v != null && v[0] == 's' ? v.Substring(1) : defaultValue;
        }
        public static bool HasKey(string key) { return Get(key) != null; }
        public static void DeleteKey(string key) { lock (values) { if (Values.Remove(key)) Write(); } }
        public static void Save() { lock (values) { Values.GetHashCode(); Write(); } }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        // null where the file is missing, as Unity.
        public static Object Load(string path, Type type)
        {
            var key = type.Name + ":" + path;
            lock (cache)
            {
                Object o;
                if (cache.TryGetValue(key, out o) && o) return o;
                var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
                var stem = Path.GetFileName(path);
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem) : null;
                if (file == null) return null;
                var bytes = File.ReadAllBytes(file);
                var ext = Path.GetExtension(file).ToLowerInvariant();
                bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
                if (image && (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Object)))
                {
                    var tex = new Texture2D(2, 2) { name = stem };
                    tex.LoadImage(bytes);
                    o = type == typeof(Sprite) ? (Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
                }
                else if (!image && (type == typeof(TextAsset) || type == typeof(Object)))
                    o = new TextAsset { text = System.Text.Encoding.UTF8.GetString(bytes), bytes = bytes };
                if (o == null) return null;
                o.name = stem;
                cache[key] = o;
                return o;
            }
        }
        /// <summary>
        /// Frees nothing and returns an operation already done; Unity unloads the assets no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { loaded = true }; }
    }

    public static class Debug
    {
        static void Write(string kind, object message) { Console.WriteLine(kind + (message == null ? "Null" : message.ToString())); }
        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context object is ignored; in Unity it ties the message to that object in the
        /// editor's Console.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
    }

    namespace Assertions
    {
        public static class Assert
        {
            public static void IsTrue(bool condition, string message = null) { if (!condition) Debug.LogError("Assertion failed. " + message); }
            public static void IsNull(object value, string message = null) { IsTrue(value == null, message); }
            public static void AreEqual<T>(T expected, T actual, string message = null) { IsTrue(Equals(expected, actual), message); }
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; set; } = true;
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; } = true;
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<string> heldButtons = new HashSet<string>(), downButtons = new HashSet<string>(), upButtons = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<int> mouseHeld = new HashSet<int>(), mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        static readonly object gate = new object();

        internal static void Reset()
        {
            lock (gate) { held.Clear(); down.Clear(); up.Clear(); heldButtons.Clear(); downButtons.Clear(); upButtons.Clear(); axes.Clear(); mouseHeld.Clear(); mouseDown.Clear(); mouseUp.Clear(); }
            touches = new Touch[0]; gyro = new Gyroscope(); deviceOrientation = DeviceOrientation.LandscapeLeft; acceleration = new Vector3(0, -1, 0);
        }
        internal static void EndFrame() { lock (gate) { down.Clear(); up.Clear(); downButtons.Clear(); upButtons.Clear(); mouseDown.Clear(); mouseUp.Clear(); } }

        // The host's or a test's hands: a press is "down" for the next frame and held until released.
        public static void PressKey(KeyCode key) { lock (gate) if (held.Add(key)) down.Add(key); }
        public static void ReleaseKey(KeyCode key) { lock (gate) if (held.Remove(key)) up.Add(key); }
        public static void SetAxis(string name, float value) { lock (gate) axes[name] = value; }
        public static void PressMouse(int button) { lock (gate) if (mouseHeld.Add(button)) mouseDown.Add(button); }
        public static void ReleaseMouse(int button) { lock (gate) if (mouseHeld.Remove(button)) mouseUp.Add(button); }

        /// <summary>
        /// Matches enum names case-insensitively with spaces removed, so "space" parses, but
        /// Unity's own key names that differ from the enum, such as "up", throw here.
        /// </summary>
        static KeyCode Parse(string name)
        {
            KeyCode k;
            if (Enum.TryParse(name.Replace(" ", ""), true, out k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
        public static bool GetKey(KeyCode key) { lock (gate) return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { lock (gate) return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { lock (gate) return up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(Parse(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(Parse(name)); }
        /// <summary>
        /// A button name that was never set up gives false here, where Unity throws an
        /// ArgumentException.
        /// </summary>
        public static bool GetButton(string name) { lock (gate) return heldButtons.Contains(name); }
        public static bool GetButtonDown(string name) { lock (gate) return downButtons.Contains(name); }
        /// <summary>
        /// An axis that was never set reads 0 here; Unity throws an ArgumentException for an axis
        /// not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string name) { lock (gate) { float v; return axes.TryGetValue(name, out v) ? v : 0f; } }
        /// <summary>
        /// No smoothing is applied, so this equals GetAxis; in Unity GetAxis is smoothed and
        /// GetAxisRaw is not.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static bool GetMouseButtonDown(int button) { lock (gate) return mouseDown.Contains(button); }
        public static bool anyKeyDown { get { lock (gate) return down.Count > 0 || downButtons.Count > 0 || mouseDown.Count > 0; } }

        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static Gyroscope gyro { get; set; } = new Gyroscope();
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
        public static Vector3 acceleration { get; set; } = new Vector3(0, -1, 0);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
        JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6,
        JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13,
        JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19,
        Joystick1Button0 = 350, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5, Joystick1Button6,
        Joystick1Button7, Joystick1Button8, Joystick1Button9, Joystick1Button10, Joystick1Button11, Joystick1Button12, Joystick1Button13,
        Joystick1Button14, Joystick1Button15, Joystick1Button16, Joystick1Button17, Joystick1Button18, Joystick1Button19
    }
}
