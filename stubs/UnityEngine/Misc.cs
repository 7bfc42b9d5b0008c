// Stand-in for Unity's Time, Debug, Application, Screen, SystemInfo, PlayerPrefs, Random, LayerMask, attributes, TextAsset, WWW, AssetBundle (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        static float scale = 1f;
        public static float time { get; private set; }
        public static float deltaTime => Step * scale;
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime => Step;
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - levelStart;
        public static float fixedDeltaTime { get; set; } = Step;
        public static int frameCount { get; private set; }
        public static float timeScale { get => scale; set => scale = Mathf.Max(0f, value); }
        internal static float levelStart;
        /// <summary>
        /// Each call moves time forward by exactly 1/60 second times timeScale, so time here counts
        /// frames rather than the real frame time Unity measures; realtimeSinceStartup likewise
        /// only mirrors unscaledTime.
        /// </summary>
        internal static void Advance()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += Step;
        }
        internal static void Reset()
        {
            time = unscaledTime = levelStart = 0f;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = Step;
        }
    }

    public enum LogType { Error, Warning = 2, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void Write(LogType t, object m)
        {
            string s = m?.ToString() ?? "Null";
            Console.WriteLine(t == LogType.Log ? s : t + ": " + s);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
    }

    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, Android = 11 }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; } }
        public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");
        public static string dataPath => EngineHost.ResourceFolders.Count > 0 ? Path.GetDirectoryName(Path.GetFullPath(EngineHost.ResourceFolders[0])) : Directory.GetCurrentDirectory();
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }
        /// <summary>
        /// This only logs the URL; Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static float dpi => 320f;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in Device";
        public static string operatingSystem => "Android OS 9 / API-28";
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t', 3);
                        if (p.Length < 3) continue;
                        string v = Uri.UnescapeDataString(p[2]);
                        data[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return data;
            }
        }
        internal static void Reset() => data = null;
        static T Get<T>(string key, T def) => Data.TryGetValue(key, out object v) && v is T t ? t : def;
        /// <summary>
        /// Every set or delete rewrites the whole tab-separated file at once, whereas Unity writes
        /// PlayerPrefs to disk on Save or on quit.
        /// </summary>
        static void Set(string key, object v) { Data[key] = v; Save(); }
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetString(string key, string value) => Set(key, value);
        public static void DeleteKey(string key) { Data.Remove(key); Save(); }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in Data)
            {
                string k = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                lines.Add(k + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(v));
            }
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random(12345);
        public static void InitState(int seed) => rng = new System.Random(seed);
        internal static void Reset() => InitState(12345);
        public static float value => (float)rng.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
        public static float Range(float min, float max) => min + (max - min) * value;
        public static Color ColorHSV(float hueMin, float hueMax) => Color.HSVToRGB(Range(hueMin, hueMax), Range(0f, 1f), Range(0f, 1f));
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, not from the project settings as in Unity.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GroundCollider", "Character", "GroundFOWBlocker" };
        int mask;
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class ExecuteInEditMode : Attribute { }
    public class PropertyAttribute : Attribute { }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { using (StreamReader r = new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8, true)) return r.ReadToEnd(); } }
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class AssetBundle : Object
    {
        /// <summary>
        /// Bundles hold nothing here: mainAsset, LoadAsset and the request's asset are always null,
        /// and the async request is complete at once.
        /// </summary>
        public Object mainAsset => null;
        public Object LoadAsset(string name, Type type) => null;
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { AssetBundleRequest r = new AssetBundleRequest(); r.Complete(); return r; }
        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset => null;
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string error { get; }
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring(7).TrimStart('/') : null;
            if (path != null && !Path.IsPathRooted(path)) path = "/" + path;
            if (path == null || !File.Exists(path)) error = path != null ? "Couldn't open file " + path : "Cannot resolve destination host";
        }
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public override bool keepWaiting => false;
        public AssetBundle assetBundle => null;
        public void Dispose() { }
    }
}
