// Stand-in for the Unity engine: input, screen, PlayerPrefs, logs, Random, SystemInfo and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    /// <summary>Named buttons, axes, keys and the mouse, as the host sets them.</summary>
    public static class Input
    {
        static readonly HashSet<string> s_Held = new HashSet<string>();
        static readonly HashSet<string> s_NewDown = new HashSet<string>();
        static readonly HashSet<string> s_Pressed = new HashSet<string>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        static HashSet<string> s_Down = new HashSet<string>();
        static HashSet<string> s_PressedNow = new HashSet<string>();
        static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static Vector2? s_PendingClick;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>The GUI point (top-left origin) clicked this frame, if any.</summary>
        internal static Vector2? clickThisFrame { get; private set; }

        public static bool GetButton(string name) { return s_Held.Contains(name) || s_PressedNow.Contains(name); }
        public static bool GetButtonDown(string name) { return s_Down.Contains(name); }
        public static float GetAxis(string name) { float v; return s_Axes.TryGetValue(name, out v) ? v : 0; }
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key); }
        public static bool anyKeyDown { get { return s_Keys.Count > 0 || s_Down.Count > 0 || clickThisFrame.HasValue; } }

        public static void Hold(string name) { if (s_Held.Add(name)) s_NewDown.Add(name); }
        public static void Release(string name) { s_Held.Remove(name); }
        public static void Press(string name) { s_Pressed.Add(name); }
        public static void SetAxis(string name, float value) { s_Axes[name] = value; }
        public static void PressKey(KeyCode key) { s_PendingKeys.Add(key); }
        public static void SetMouse(float x, float y) { mousePosition = new Vector3(x, y, 0); }
        public static void Click(float guiX, float guiY) { s_PendingClick = new Vector2(guiX, guiY); }

        internal static void BeginFrame()
        {
            s_Down = new HashSet<string>(s_NewDown);
            s_Down.UnionWith(s_Pressed);
            s_PressedNow = new HashSet<string>(s_Pressed);
            s_NewDown.Clear();
            s_Pressed.Clear();
            s_Keys = new HashSet<KeyCode>(s_PendingKeys);
            s_PendingKeys.Clear();
            clickThisFrame = s_PendingClick;
            s_PendingClick = null;
        }

        internal static void Reset()
        {
            s_Held.Clear(); s_NewDown.Clear(); s_Pressed.Clear(); s_Axes.Clear(); s_PendingKeys.Clear();
            s_Down.Clear(); s_PressedNow.Clear(); s_Keys.Clear();
            s_PendingClick = null;
            clickThisFrame = null;
            mousePosition = Vector3.zero;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        /// <summary>
        /// This is always the size set by SetResolution, while Unity reports the monitor's
        /// resolution when the game runs in a window.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }

        /// <summary>
        /// The fullscreen flag is ignored here and only the size changes, while Unity also switches
        /// fullscreen mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    /// <summary>Kept in a file (PLAYERPREFS_FILE, else in the user's local data) so progress survives a restart.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_Values;
        static string s_Path;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game", "PlayerPrefs.txt");
                if (s_Values == null || path != s_Path)
                {
                    s_Path = path;
                    s_Values = new Dictionary<string, string>();
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) s_Values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                }
                return s_Values;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_Path)));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in s_Values) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
            File.WriteAllLines(s_Path, lines);
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : 0; }
        public static string GetString(string key) { string v; return Values.TryGetValue(key, out v) ? v : string.Empty; }
        /// <summary>
        /// Each Set rewrites the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// Both DrawLine overloads do nothing here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Random
    {
        static System.Random s_Random = new System.Random();

        /// <summary>After a reset the same sequence comes again, so that a host's runs repeat.</summary>
        internal static void Reset() { s_Random = new System.Random(0); }

        /// <summary>
        /// NextDouble never gives 1, so value and the float Range never reach their top, while
        /// Unity's include it.
        /// </summary>
        public static float value { get { return (float)s_Random.NextDouble(); } }
        public static float Range(float min, float max) { return min + value * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1) return v;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float m = v.sqrMagnitude;
                    if (m > 1e-4f && m <= 1) return v.normalized;
                }
            }
        }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    /// <summary>The machine's own values where .NET has them; there is no GPU here.</summary>
    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        /// <summary>
        /// The graphics values are fixed here, while Unity reports the actual GPU.
        /// </summary>
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return string.Empty; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }
        /// <summary>
        /// Unity gives the installed RAM in MB; here it is the memory the .NET GC sees as
        /// available.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;
        internal TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
    }

    public static class Resources
    {
        /// <summary>A text file of that name (any ending) in the Resources folder beside the game.</summary>
        public static Object Load(string path)
        {
            // Only text files load, as a TextAsset from the first file matching the name, while
            // Unity loads any asset type.
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
            string folder = Path.GetDirectoryName(Path.Combine(dir, path));
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
            {
                TextAsset t = new TextAsset(File.ReadAllText(file));
                t.name = Path.GetFileName(path);
                return t;
            }
            return null;
        }
    }
}
