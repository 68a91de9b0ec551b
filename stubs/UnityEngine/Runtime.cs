// Stand-in for the Unity engine's runtime services (Time, Input, Screen, Application, PlayerPrefs,
// Resources, Debug, SceneManager) and the script attributes: only the members the game calls.
// Input values, resources and scenes are set by the host through EngineHost.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float timeValue;
        static float deltaTimeValue;
        internal static float fixedTime;
        internal static bool inFixedStep;

        public static float fixedDeltaTime = EngineHost.FrameTime;
        public static float timeScale = 1f;
        public static int frameCount { get; private set; }

        public static float time { get { return inFixedStep ? fixedTime : timeValue; } }

        /// <summary>During a fixed step, the fixed step's length, as in the engine.</summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : deltaTimeValue; } }

        internal static void BeginFrame()
        {
            frameCount++;
            deltaTimeValue = EngineHost.FrameTime * timeScale;
            timeValue += deltaTimeValue;
        }

        internal static void Reset()
        {
            timeValue = 0f;
            deltaTimeValue = 0f;
            fixedTime = 0f;
            inFixedStep = false;
            fixedDeltaTime = EngineHost.FrameTime;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        internal static Vector3 accelerationValue = new Vector3(0f, 0f, -1f);
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> pressedThisFrame = new HashSet<string>();

        public static Vector3 acceleration { get { return accelerationValue; } }

        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }

        public static bool GetButtonDown(string buttonName) { return pressedThisFrame.Contains(buttonName); }

        internal static void SetButton(string buttonName, bool isHeld)
        {
            if (isHeld && held.Add(buttonName)) pressedThisFrame.Add(buttonName);
            if (!isHeld) held.Remove(buttonName);
        }

        internal static void EndFrame() { pressedThisFrame.Clear(); }

        internal static void Reset()
        {
            accelerationValue = new Vector3(0f, 0f, -1f);
            held.Clear();
            pressedThisFrame.Clear();
        }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;

        internal static void Reset()
        {
            orientation = ScreenOrientation.LandscapeLeft;
            autorotateToLandscapeLeft = true;
            autorotateToLandscapeRight = true;
        }
    }

    public static class Application
    {
        internal static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    /// <summary>
    /// Kept in memory for the run, as the phone keeps them between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    /// <summary>
    /// Assets by path, registered by the host as the engine would find them in a Resources folder.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject gameObject) EngineHost.MakeAsset(gameObject);
            assets[path] = asset;
        }

        public static Object Load(string path) { return assets.TryGetValue(path, out Object asset) ? asset : null; }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        internal static void Clear() { assets.Clear(); }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Write("Error: " + message); }

        static void Write(string line)
        {
            EngineHost.Log.Add(line);
            if (EngineHost.PrintLog) Console.WriteLine(line);
        }
    }

    /// <summary>
    /// Public fields of a [Serializable] class to JSON and back, handing on to System.Text.Json.
    /// </summary>
    public static class JsonUtility
    {
        static readonly System.Text.Json.JsonSerializerOptions options = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return System.Text.Json.JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static T FromJson<T>(string json) { return System.Text.Json.JsonSerializer.Deserialize<T>(json, options); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min;
        public readonly float max;

        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string activeSceneName = string.Empty;

        /// <summary>
        /// Loads at the end of the current frame (at once when no frame runs): every object not kept
        /// by DontDestroyOnLoad goes, then the host builds the scene.
        /// </summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.UI
{
    // The engine's UI namespace, imported by the gameplay code; the game draws its UI with NGUI
    // and calls no type of it.
    internal static class UINamespace { }
}
