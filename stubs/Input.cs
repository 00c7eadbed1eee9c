// Stand-in for the Unity engine (not Unity's code): input, time, screen, application and PlayerPrefs,
// all set or read by the host.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>Set by the host: pixel position (bottom-left origin) and whether the button is held.</summary>
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        /// <summary>Named buttons, axes and keys held this frame, set by the host.</summary>
        public static Dictionary<string, float> held = new Dictionary<string, float>();
        static HashSet<string> before = new HashSet<string>();

        public static float GetAxis(string name) => held.TryGetValue(name, out var v) ? v : 0;
        public static bool GetButton(string name) => GetAxis(name) != 0;
        public static bool GetKey(string name) => GetButton(name);
        public static bool GetButtonDown(string name) => GetButton(name) && !before.Contains(name);
        public static void ResetInputAxes() => held.Clear();

        internal static void EndFrame() => before = held.Where(p => p.Value != 0).Select(p => p.Key).ToHashSet();
        internal static void Clear() { held.Clear(); before.Clear(); mouseHeld = false; mousePosition = Vector3.zero; }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time => Engine.frame * 0.02f;
    }

    public static class Screen
    {
        public static int width = 640, height = 480;
    }

    public static class Application
    {
        public static bool isWebPlayer, isEditor;
        /// <summary>Set by Quit; the host reads it and ends.</summary>
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    /// <summary>Ints kept in a plain text file, one "key=value" a line, at the path the host gives.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values = new Dictionary<string, int>();
        static string path;

        public static void Load(string file)
        {
            path = file;
            values = File.Exists(file)
                ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void Save()
        {
            if (path != null) File.WriteAllLines(path, values.Select(p => p.Key + "=" + p.Value));
        }
    }
}
