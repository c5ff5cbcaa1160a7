// A stand-in for the Unity engine, not the engine: time, input, logging, prefs, platform, sound,
// animation, rendering and GUI labels, as plainly as the game needs them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static float timeSinceLevelLoad { get; internal set; }
        public static float time { get { return (float)now; } }

        internal static void reset() { now = 0; deltaTime = 0; timeScale = 1; timeSinceLevelLoad = 0; }
    }

    public enum KeyCode { Space, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        // The host's input: an axis is held until set again; a key is released in the next frame.
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }

        internal static void reset() { axes.Clear(); keysUp.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Ints kept in memory; Save writes them to the host's prefs file, which Load reads.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        public static int GetInt(string key) { return values.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }

        public static void Save()
        {
            if (file != null) { File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value)); }
        }

        public static void Load(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) { return; }
            foreach (string[] pair in File.ReadAllLines(path).Select(l => l.Split('=')).Where(p => p.Length == 2))
            {
                values[pair[0]] = int.Parse(pair[1]);
            }
        }

        internal static void reset() { values.Clear(); file = null; }
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    // Its one state runs for length seconds from when the object wakes.
    public class Animator : Component
    {
        public float length = 1;
        double begin;

        void Awake() { begin = Time.now; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = (float)((Time.now - begin) / length) };
        }
    }

    public class Material
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : new Vector2(0, 0); }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    // Labels drawn in the last frame's OnGUI, for the host to show.
    public static class GUI
    {
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text) { labels.Add(text); }
    }
}
