// Stand-in for the engine's runtime services (UnityEngine): Time, keyboard Input, Debug, Application,
// PlayerPrefs (in memory), Resources (files under Resources/ beside the build), JsonUtility and
// ScriptableObject. Input.SetKey and SetButton are the stand-in's setters for the keyboard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        public static float time => (float)s_time;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }

        internal static void Reset()
        {
            s_time = 0;
            deltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
            realtimeSinceStartup = 0;
        }
    }

    public enum KeyCode
    {
        None, Return, Space, Plus, Minus, Alpha0, Alpha7, Alpha9, A, D, O,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter
    }

    // Keyboard state set by the host through the setters; down and up hold for the frame of the change.
    public static class Input
    {
        static readonly HashSet<string> s_pending = new HashSet<string>(), s_now = new HashSet<string>(), s_before = new HashSet<string>();

        public static void SetKey(KeyCode key, bool down) => SetButton("key:" + key, down);
        public static void SetButton(string buttonName, bool down) { if (down) s_pending.Add(buttonName); else s_pending.Remove(buttonName); }

        public static bool GetKey(KeyCode key) => GetButton("key:" + key);
        public static bool GetKeyDown(KeyCode key) => GetButtonDown("key:" + key);
        public static bool GetButton(string buttonName) => s_now.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => s_now.Contains(buttonName) && !s_before.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !s_now.Contains(buttonName) && s_before.Contains(buttonName);
        // No keyboard axis is set here (the wand gives the stick and the trigger), so every axis reads 0.
        public static float GetAxis(string axisName) => 0f;

        internal static void NextFrame()
        {
            s_before.Clear();
            s_before.UnionWith(s_now);
            s_now.Clear();
            s_now.UnionWith(s_pending);
        }

        internal static void Reset() { s_pending.Clear(); s_now.Clear(); s_before.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Has an empty body, so nothing is drawn; in Unity, DrawLine draws a line in the Scene
        /// view (and in the Game view when gizmos are on).
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    public static class Application
    {
        // Set by Quit: the stand-in records the request and does not end the process.
        public static bool quitRequested { get; internal set; }
        public static void Quit() => quitRequested = true;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> s_ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => s_ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => s_ints[key] = value;
        public static void DeleteKey(string key) => s_ints.Remove(key);
        internal static void DeleteAll() => s_ints.Clear();
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public static class Resources
    {
        // Reads Resources/<path>.json or .txt beside the build output.
        public static T Load<T>(string path) where T : Object
        {
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (typeof(T) == typeof(TextAsset) && File.Exists(file))
                    return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    // Public and [SerializeField] fields, as the engine writes them; the work is handed on to System.Text.Json.
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Fields } }
        };
        static readonly JsonSerializerOptions s_pretty = new JsonSerializerOptions(s_options) { WriteIndented = true };

        static void Fields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
                return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
                if (info.Properties[i].AttributeProvider is PropertyInfo)
                    info.Properties.RemoveAt(i);
            foreach (FieldInfo f in info.Type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (f.IsDefined(typeof(SerializeField)))
                {
                    JsonPropertyInfo p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    p.Get = f.GetValue;
                    p.Set = f.SetValue;
                    info.Properties.Add(p);
                }
        }

        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_pretty : s_options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_options);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Requires a public parameterless constructor and simply calls it, while Unity's
        /// CreateInstance takes any ScriptableObject type without a new() constraint.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
}
