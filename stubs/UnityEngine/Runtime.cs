// Stand-in of the Unity engine: Time, Input, Screen, SystemInfo, Application, Resources, TextAsset,
// AsyncOperation, PlayerPrefs and LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Simulated time: one fixed step a frame, so runs and tests repeat.</summary>
    public static class Time
    {
        public static float fixedDeltaTime { get { return 0.02f; } }
        /// <summary>
        /// Always one fixed step, unlike Unity, where deltaTime is the measured frame time.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get; private set; }
        /// <summary>
        /// Simulated time, not a real clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        internal static void Reset() { time = 0; }
        internal static void Advance() { time += fixedDeltaTime; }
    }

    public enum KeyCode { Escape, Home, Menu }

    /// <summary>Keys are fed by the host for one frame at a time.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static void PressKey(KeyCode key) { keys.Add(key); }
        internal static void Clear() { keys.Clear(); }

        // The host has no mouse, touch or tilt: no button goes down and the device lies flat.
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, unlike Unity, which gives the real screen's size.
        /// </summary>
        public static int width { get { return 854; } }
        public static int height { get { return 480; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.MachineName; } }
        /// <summary>
        /// The GC's available memory in megabytes, not the device's RAM as in Unity.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
    }

    public class AsyncOperation
    {
        internal bool additive;
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name) { Engine.Load(name, new AsyncOperation()); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.Load(name, op);
            return op;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation op = new AsyncOperation { additive = true };
            Engine.Load(name, op);
            return op;
        }

        public static void Quit()
        {
            Console.WriteLine("[application] quit");
            Engine.Quit();
        }

        /// <summary>
        /// Only prints the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[application] open " + url); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    /// <summary>Text data from Assets/Resources/&lt;path&gt;.txt or .json; any other path is a blank prefab.</summary>
    public static class Resources
    {
        /// <summary>The folder that holds Assets/Resources: set it, or it is found from the working directory up.</summary>
        public static string folder;

        public static Object Load(string path)
        {
            string dir = Folder();
            foreach (string ext in new[] { ".txt", ".json" })
            {
                string file = Path.Combine(dir, path + ext);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
            // Unity gives null for a missing asset; here a blank prefab is made instead.
            return Engine.Prefab(path);
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Load(path);
            if (systemTypeInstance == typeof(Transform) && o is GameObject) return ((GameObject)o).transform;
            return o;
        }

        static string Folder()
        {
            if (folder != null) return folder;
            string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
            if (!string.IsNullOrEmpty(env)) return folder = env;
            for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "Assets", "Resources");
                if (Directory.Exists(p)) return folder = p;
            }
            return folder = Path.Combine("Assets", "Resources");
        }
    }

    /// <summary>Kept in a file: PLAYERPREFS_FILE names it, else PlayerPrefs.json in the working directory.
    /// The first read loads it; Save writes it.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FileName
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json"; }
        }

        static Store S
        {
            get
            {
                if (store == null)
                    store = File.Exists(FileName) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FileName)) : new Store();
                return store;
            }
        }

        internal static void Unload() { store = null; }

        public static int GetInt(string key, int defaultValue) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { S.ints[key] = value; }
        public static float GetFloat(string key, float defaultValue) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetFloat(string key, float value) { S.floats[key] = value; }
        public static string GetString(string key, string defaultValue) { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetString(string key, string value) { S.strings[key] = value; }
        public static void DeleteAll() { store = new Store(); }
        public static void Save() { File.WriteAllText(FileName, JsonSerializer.Serialize(S)); }
    }

    /// <summary>Layer names get numbers as they are first asked for, after Unity's built-in ones.</summary>
    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            // Unity gives -1 for an unknown name; here the name is added and gets the next number.
            if (i < 0) { names.Add(layerName); i = names.Count - 1; }
            return i;
        }

        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Count ? names[layer] : ""; }
    }
}
