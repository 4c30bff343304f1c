// Stand-in for Unity's engine services (Time, Application, Screen, Cursor, Random, Debug, PlayerPrefs, JsonUtility, Resources): simulated, host-fed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static partial class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public static partial class Application
    {
        /// <summary>
        /// These values are fixed here, while in Unity isEditor is true in the editor and isPlaying
        /// is false there outside play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static string streamingAssetsPath => Host.StreamingAssetsPath;
        public static bool runInBackground { get; set; }
        public static void Quit() => Host.QuitRequested = true;
        /// <summary>
        /// This only logs the URL, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static partial class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
    }

    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public static partial class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        // The texture is a Texture2D in Unity; Object keeps this file free of the rendering types. Nothing is drawn.
        public static void SetCursor(Object texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static partial class Random
    {
        internal static System.Random rng = new();
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so maxInclusive is never returned here, whereas Unity's float
        /// Range can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        public static float value => (float)rng.NextDouble();
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }

    public static partial class StackTraceUtility
    {
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();
        public static string ExtractStringFromException(object exception) => exception?.ToString() ?? "";
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static partial class Debug
    {
        static void Write(LogType type, string text) => Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        public static void Log(object message) => Write(LogType.Log, message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception)
        {
            var stack = exception.StackTrace ?? "";
            // Only the first line of the stack trace is written, while Unity logs the whole trace.
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message + "\n" + stack.Split('\n')[0].TrimEnd());
        }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static partial class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the life of the process, while Unity's
        /// PlayerPrefs are kept between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new();
        public static void SetString(string key, string value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void DeleteKey(string key) => values.Remove(key);
    }

    public static partial class JsonUtility
    {
        sealed class UnityFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Object.SerializedFields(t).Where(f => f.IsPublic || f.GetCustomAttribute<SerializeField>() != null).Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo m, MemberSerialization ms)
            {
                var p = base.CreateProperty(m, ms);
                p.Readable = p.Writable = true;
                return p;
            }
        }
        static readonly JsonSerializerSettings settings = new() { ContractResolver = new UnityFields() };
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
    }

    public static partial class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new();
        public static Object Load(string path) => assets.TryGetValue(path, out var a) && a ? a : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        /// <summary>
        /// The operation is complete before it is returned, while Unity's unload is asynchronous
        /// and finishes on a later frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }
}
