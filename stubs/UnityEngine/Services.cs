// Stands in for Unity's engine (not the real engine): Time, PlayerPrefs, Application, Resources, Input, Screen, Debug.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.delta; } }
        public static float unscaledDeltaTime { get { return (float)Engine.Step; } }
        public static float realtimeSinceStartup { get { return (float)Engine.realTime; } }
        public static float timeScale { get { return Engine.scale; } set { Engine.scale = value; } }
    }

    // One JSON file, PlayerPrefs.json in Application.persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;
        static string file;

        static Store S
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (store == null || f != file)
                {
                    file = f;
                    store = File.Exists(f) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(f)) : new Store();
                }
                return store;
            }
        }

        internal static void Forget() { store = null; }

        public static int GetInt(string key, int defaultValue = 0) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; Save(); }
        public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(key); Save(); }
        public static void DeleteAll() { S.ints.Clear(); S.floats.Clear(); S.strings.Clear(); Save(); }
        static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

        public static void Save()
        {
            var json = JsonConvert.SerializeObject(S, Formatting.Indented);
            File.WriteAllText(file, json);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        // GAME_DATA_DIR, default save/ under the working folder; created when missing.
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "save" : dir).TrimEnd('/', '\\');
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // GAME_LANGUAGE, a SystemLanguage name (Korean, Japanese, ChineseTraditional …), default English.
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage l;
                return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE") ?? "", true, out l) ? l : SystemLanguage.English;
            }
        }

        public static string identifier { get { return "com.example.shadowhunter"; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Only prints the address, while Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        // Sends OnApplicationQuit at the end of the frame and sets Engine.QuitRequested, which ends the host.
        public static void Quit() { Console.WriteLine("Application.Quit"); Engine.RequestQuit(); }
    }

    // Text files under the output's Resources/ folder, prefabs registered with Engine.RegisterPrefab, blank art for Load<T>.
    public static class Resources
    {
        public static Object Load(string path) { return (Object)Engine.Prefab(path) ?? Text(path); }

        public static T Load<T>(string path) where T : Object
        {
            var t = typeof(T);
            if (t.IsAssignableFrom(typeof(GameObject))) return Load(path) as T;
            if (t == typeof(TextAsset)) return Text(path) as T;
            if (t.IsAbstract || typeof(Component).IsAssignableFrom(t)) return null;
            // Any other concrete type gives a new blank object named after the last part of the
            // path, whether or not an asset exists there, while Unity returns null when nothing is
            // found.
            var o = (T)Activator.CreateInstance(t, true);
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            return o;
        }

        /// <summary>
        /// Unloads nothing and hands back an operation already marked done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        static TextAsset Text(string path)
        {
            foreach (var ext in new[] { ".txt", ".json", ".bytes" })
            {
                var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
    }

    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed here, while Unity reports those of the real screen.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public static int NameToLayer(string layerName)
        {
            // An unknown name is appended as a new layer and its index is returned, while Unity
            // returns -1 for a name with no layer.
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Does nothing here, while Unity changes whether the two layers collide.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }
}
