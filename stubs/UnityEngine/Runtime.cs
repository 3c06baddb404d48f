// Stand-in for the Unity engine (time, input, debug, player prefs, resources, JSON, audio, animator, art, screen capture (no renderer: a blank texture of the screen's size), attributes): headless, only the members the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    /// <summary>
    /// Time, input, logging, prefs, assets, audio and art are filled in from EngineHost or fixed
    /// values, so the results follow the host's steps rather than a real device.
    /// </summary>
    public static class Time
    {
        public static float time { get { return (float)EngineHost.time; } }
        public static float deltaTime { get { return EngineHost.DeltaTime * timeScale; } }
        public static float fixedDeltaTime { get; set; } = EngineHost.DeltaTime;
        public static float timeScale { get; set; } = 1f;
        internal static int frameCount { get; set; }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static bool down, up;
        internal static int touches;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>
        /// Only button 0 is ever reported, so any other mouse button always gives false here,
        /// unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static int touchCount { get { return touches; } }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Write(message); }
        /// <summary>
        /// Warnings and errors go to the same EngineHost.Write as plain logs, with nothing to tell
        /// them apart.
        /// </summary>
        public static void LogWarning(object message) { EngineHost.Write(message); }
        public static void LogError(object message) { EngineHost.Write(message); }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1080 by 1920, whatever the display, unlike Unity.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
    }

    public enum NetworkReachability { NotReachable }

    public static class Application
    {
        /// <summary>
        /// This is always NotReachable, so code never sees a network here.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
        public static string version { get { return "1.0"; } }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this in-memory dictionary and Save does nothing, so they are lost
        /// when the process ends, unlike Unity, which writes them to storage.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        internal static void DeleteAll() { prefs.Clear(); }
        public static void Save() { }
    }

    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> views = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static void Register(string path, Func<GameObject> build) { views[path] = build; }

        internal static void ClearCache() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object
        {
            EngineHost.EnsureInit();
            if (views.TryGetValue(path, out Func<GameObject> build))
            {
                if (!cache.TryGetValue(path, out Object built) || !built)
                {
                    EngineHost.buildingAssets++;
                    try { built = build(); }
                    finally { EngineHost.buildingAssets--; }
                    cache[path] = built;
                }
                GameObject root = (GameObject)built;
                return typeof(T) == typeof(GameObject) ? root as T : root.GetComponent(typeof(T)) as T;
            }
            string key = typeof(T).Name + ":" + path;
            if (cache.TryGetValue(key, out Object found)) return found as T;
            string assetName = path.Substring(path.LastIndexOf('/') + 1);
            Object made = null;
            // A Sprite or AudioClip request makes a blank placeholder for any path, so a missing
            // asset still loads; Unity returns null when no asset exists at the path.
            if (typeof(T) == typeof(TextAsset)) made = LoadText(path);
            else if (typeof(T) == typeof(Sprite)) made = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 100f);
            else if (typeof(T) == typeof(AudioClip)) made = new AudioClip();
            if (made == null) return null;
            made.name = assetName;
            cache[key] = made;
            return made as T;
        }

        static TextAsset LoadText(string path)
        {
            Assembly asm = typeof(Resources).Assembly;
            foreach (string res in asm.GetManifestResourceNames())
            {
                int dot = res.LastIndexOf('.');
                if ((dot < 0 ? res : res.Substring(0, dot)) != path) continue;
                using (StreamReader r = new StreamReader(asm.GetManifestResourceStream(res)))
                    return new TextAsset(r.ReadToEnd());
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions reading = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } },
            Converters = { new JsonStringEnumConverter() }
        };

        static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            foreach (FieldInfo f in EngineHost.SerializedFields(info.Type))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                info.Properties.Add(p);
            }
        }

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, reading); }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Loop;
        double playEnd = -1;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying { get { return EngineHost.time <= playEnd; } }

        public void Play()
        {
            if (m_Clip == null) return;
            // A clip that does not loop ends at the current time, so isPlaying is true only until
            // time moves on, while Unity plays it for the clip's length.
            playEnd = m_Loop ? double.MaxValue : EngineHost.time;
        }

        public void Stop() { playEnd = -1; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            // The volumeScale argument is ignored, and the clip counts as playing only at the
            // current time.
            if (clip != null) playEnd = Math.Max(playEnd, EngineHost.time);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public string LastPlayed { get; private set; }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        /// <summary>
        /// Nothing animates: both overloads only record the state name, and the layer and time are
        /// ignored.
        /// </summary>
        public void Play(string stateName) { LastPlayed = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { LastPlayed = stateName; }
    }

    public sealed class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect, pivot and pixelsPerUnit are ignored; only the texture is kept.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return new Sprite { texture = texture }; }
    }

    public enum FullScreenMovieControlMode { CancelOnInput }
    public enum FullScreenMovieScalingMode { AspectFit }

    public static class Handheld
    {
        /// <summary>
        /// No movie plays, and the call always returns true at once.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return true; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
