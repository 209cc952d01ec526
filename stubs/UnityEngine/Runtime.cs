// Stand-in for UnityEngine's runtime services (Time, Input, Debug, PlayerPrefs, Application) and
// attributes: not the engine. Input and the platform are set by the host (HOST); saved values live
// in memory.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>The mouse; the host moves it (HOST: mousePosition's setter, Press, Release).</summary>
    public static class Input
    {
        static bool down;
        static bool released;
        static bool upThisFrame;
        static bool pressed;
        static bool downThisFrame;

        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && down;
        }

        /// <summary>True only in the frame after the press.</summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && downThisFrame;
        }

        /// <summary>True only in the frame after the release.</summary>
        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && upThisFrame;
        }

        public static void Press()
        {
            down = pressed = true;
        }

        public static void Release()
        {
            down = false;
            released = true;
        }

        internal static void BeginFrame()
        {
            upThisFrame = released;
            downThisFrame = pressed;
            released = pressed = false;
        }

        internal static void Reset()
        {
            down = released = upThisFrame = pressed = downThisFrame = false;
            mousePosition = new Vector3();
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static void SetString(string key, string value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>The stand-in reports LinuxPlayer; HOST: settable.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath
        {
            get { return Path.Combine(Path.GetTempPath(), "unity-standin"); }
        }

        public static void LoadLevel(string name)
        {
            Engine.LoadScene(name);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
