// Stand-in for Unity's runtime services: Application, PlayerPrefs, Debug, Resources,
// AsyncOperation, Input, Time, Screen, SystemInfo and the enums the scripts name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, OSXPlayer, WindowsPlayer, LinuxPlayer, IPhonePlayer, Android }
    public enum KeyCode { None, Escape }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TextureFormat { RGB24 }

    public static class Application
    {
        private static string dataPath = ".";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath
        {
            get { return dataPath; }
            // Unity makes this read-only. Here the host sets it, which creates the folder and
            // makes PlayerPrefs read its file again from the new place.
            set { dataPath = value; Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }
        public static string loadedLevelName { get; internal set; } = string.Empty;
        // the level loads at the end of the frame
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevelAsync(name); }
        // the phone's browser and shell are the host's: recorded and printed
        public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); Engine.Print("[open url] " + url); }
        /// <summary>
        /// Nothing closes: the call only sets a flag and prints, unlike Unity, which shuts the
        /// player down.
        /// </summary>
        public static void Quit() { Engine.QuitCalled = true; Engine.Print("[quit]"); }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string level;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    // kept in a file under persistentDataPath, so that they outlast a run
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> prefs;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Reload() { prefs = null; }
        private static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
                return prefs;
            }
        }
        private static void Set(string key, object value)
        {
            JsonElement old, element = JsonSerializer.SerializeToElement(value);
            if (Prefs.TryGetValue(key, out old) && old.GetRawText() == element.GetRawText()) return;
            Prefs[key] = element;
            // Each changed value is written to the file at once, whereas Unity may hold changes
            // until Save or quit. Setting a key to the value it already holds writes nothing.
            Save();
        }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }

        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e; int v;
            return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return Prefs.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print("[log] " + message); }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            Object template;
            return Engine.Resources.TryGetValue(path, out template) ? template : null;
        }
        /// <summary>
        /// The operation comes back already done, whereas Unity finishes it over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progress = 1, isDone = true }; }
    }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    // set by the host for one frame
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static HashSet<int> MouseButtons = new HashSet<int>();
        public static Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return KeysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return MouseButtons.Contains(button); }
        public static float GetAxis(string axisName)
        {
            float v;
            return Axes.TryGetValue(axisName, out v) ? v : 0f;
        }
        public static void Clear() { touches = new Touch[0]; KeysDown.Clear(); MouseButtons.Clear(); Axes.Clear(); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 360;
    }

    // this machine's answer where it has one; plain values for the graphics ones
    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsPixelFillrate { get { return -1; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// Unity reports the device's model name. This gives the processor architecture instead.
        /// </summary>
        public static string deviceModel { get { return System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString(); } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return string.Concat(SHA1.HashData(Encoding.UTF8.GetBytes(seed)).Select(b => b.ToString("x2")));
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so nothing adds the required component when the attributed one is
        /// added, as Unity does.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public class SceneManager { }
}
