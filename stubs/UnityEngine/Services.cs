// Stand-in for Unity's services: Debug (one line each to standard error), Time (fixed frame step),
// Application, PlayerPrefs (a file under persistentDataPath), Resources (files under dataPath/Resources,
// blank placeholder prefabs and art), Screen, SystemInfo, WWW (no network), SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object msg) => Console.Error.WriteLine("[" + kind + "] " + (msg?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | "));
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
        public static void LogException(Exception e) => Write("Exception", e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
    }

    public static class Time
    {
        internal const float fixedStep = 0.02f;
        public static float timeScale = 1f;
        public static float time => (float)Engine.time;
        /// <summary>
        /// This stub advances every frame by the fixed 0.02 times timeScale whatever time really
        /// passed, so a timeScale of 0.5 gives 0.01. Unity measures the real length of the frame.
        /// </summary>
        public static float deltaTime => fixedStep * timeScale;
        public static float unscaledDeltaTime => fixedStep;
        public static float unscaledTime => (float)Engine.realTime;
        public static float realtimeSinceStartup => (float)Engine.realTime;
        public static int frameCount => Engine.frame;
    }

    public static class Application
    {
        static Application() => Engine.RegisterEncodings();
        public static bool isEditor => false;
        public static string dataPath => Engine.dataPath;
        public static string persistentDataPath => Engine.persistentDataPath;
        public static void Quit() => Engine.quitRequested = true;
        /// <summary>
        /// The URL is only logged in this stub, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    // A real key store, kept as one file (PlayerPrefs.txt) under persistentDataPath, written at each frame end,
    // on Save, on Reset and on process exit.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> store = new Dictionary<string, object>();
        static bool dirty, hooked;
        static string FilePath => Path.Combine(Engine.persistentDataPath, "PlayerPrefs.txt");
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                var c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
        internal static void Load()
        {
            store.Clear(); dirty = false;
            if (!hooked) { hooked = true; AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush(); }
            if (!File.Exists(FilePath)) return;
            foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                var p = line.Split('\t'); if (p.Length != 3) continue;
                var k = Unesc(p[1]); var v = Unesc(p[2]);
                var inv = System.Globalization.CultureInfo.InvariantCulture;
                store[k] = p[0] == "i" ? int.Parse(v, inv) : p[0] == "f" ? float.Parse(v, inv) : (object)v;
            }
        }
        internal static void Flush()
        {
            if (!dirty) return;
            dirty = false;
            Directory.CreateDirectory(Engine.persistentDataPath);
            var lines = store.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Esc(kv.Key) + "\t" +
                Esc(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture)));
            var tmp = FilePath + ".tmp";
            File.WriteAllLines(tmp, lines, new UTF8Encoding(false));
            File.Move(tmp, FilePath, true);
        }
        static void Set(string key, object v) { store[key] = v; dirty = true; }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => store.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => store.ContainsKey(key);
        public static void DeleteKey(string key) { if (store.Remove(key)) dirty = true; }
        public static void DeleteAll() { store.Clear(); dirty = true; }
        public static void Save() { dirty = true; Flush(); }
    }

    // Files under dataPath/Resources load as TextAsset; prefabs, textures and clips are blank placeholders (engine assets are not shipped). The same path answers the same asset.
    public static class Resources
    {
        internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExt = { ".csv", ".txt", ".json", ".bytes" };

        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (type == null || type == typeof(Object)) type = Guess(path);
            if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
            Object o = null;
            if (type == typeof(TextAsset) || type == null)
            {
                foreach (var ext in textExt)
                {
                    var f = Path.Combine(Engine.dataPath, "Resources", path + ext);
                    if (File.Exists(f)) { o = new TextAsset(File.ReadAllText(f)); break; }
                }
            }
            else if (type == typeof(GameObject)) o = GameObject.Placeholder(Path.GetFileName(path), null, false);
            else if (typeof(Component).IsAssignableFrom(type)) o = (GameObject.Placeholder(Path.GetFileName(path), null, false)).GetComponent(type);
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) o = (Object)Activator.CreateInstance(type, true);
            if (o == null) return null;
            o.name = Path.GetFileName(path);
            return cache[(path, type)] = o;
        }
        // What an untyped Load stands for, from the folder the game keeps it in (the casts at its call sites).
        static Type Guess(string path)
        {
            foreach (var ext in textExt) if (File.Exists(Path.Combine(Engine.dataPath, "Resources", path + ext))) return typeof(TextAsset);
            if (path.StartsWith("Prefab/music/")) return typeof(AudioClip);
            if (path.StartsWith("Prefab/")) return typeof(GameObject);
            if (path.StartsWith("NewItem/") || path.StartsWith("Stand/")) return typeof(Texture2D);
            return null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// This stub always reports 1280 by 720, unlike Unity, which reports the real size of the
        /// window or display.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    // The device is the save folder: its id is stable for one folder.
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier =>
            Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(Path.GetFullPath(Engine.persistentDataPath)))).ToLowerInvariant();
    }

    // No network: a request ends at once with an error and no content.
    public class WWW
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        public bool isDone => true;
        public string error => "Cannot resolve destination host";
        public string text => "";
    }
}

namespace UnityEngine.SceneManagement
{
    // Engine scenes are not shipped: loading one is logged and nothing else changes.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Debug.Log("LoadScene " + sceneName);
    }
}
