// Stand-in for the Unity engine (not Unity itself): vectors, colours, maths, randomness, time,
// input, logging, the camera, the line renderer, resources and player prefs, with only the members
// the game's scripts and the example call.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

        // Equal when closer than a hundred-thousandth, as Unity compares vectors.
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f);
        public static Color cyan => new Color(0, 1, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);

        /// <summary>
        /// Colours are equal here only when all four channels match exactly, whereas Unity's Color
        /// equality is approximate and treats nearly equal colours as equal.
        /// </summary>
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && this == c;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    }

    public static class Mathf
    {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int Abs(int a) => Math.Abs(a);
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to, not including, max; min itself when the range is empty.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        internal static int frameCount;
    }

    /// <summary>The mouse, as the host sets it: the pointer's position and whether the left button is held.</summary>
    public static class Input
    {
        static bool wanted, held, heldBefore;

        public static Vector3 mousePosition { get; private set; }

        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            wanted = pressed;
        }

        internal static void NextFrame()
        {
            heldBefore = held;
            held = wanted;
        }

        /// <summary>
        /// Only button 0, the left button, is ever held in this stub, so asking about button 1 or 2
        /// always gives false, unlike Unity, where those are the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !heldBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && heldBefore;
    }

    /// <summary>Log lines go to standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Log("Warning: " + string.Format(format, args));
        public static void LogError(object message) => Log("Error: " + message);
        public static void LogException(Exception e) => Log("Exception: " + e);
    }

    /// <summary>The main camera maps a screen point to the same world point.</summary>
    public sealed class Camera
    {
        public static Camera main { get; } = new Camera();
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public class LineRenderer : Component
    {
        /// <summary>
        /// The line has exactly two points with no positionCount to change that, unlike Unity's
        /// LineRenderer, where positionCount sets how many points there are.
        /// </summary>
        readonly Vector3[] positions = new Vector3[2];
        public bool enabled = true;
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object { }

    /// <summary>Loads from the Resources folder copied beside the program. No art ships, so sprites are null.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
            if (files.Length == 0) return null;
            // Any matching file becomes a TextAsset, whatever its extension, unlike Unity, which
            // loads the asset as its own type.
            return new TextAsset { text = File.ReadAllText(files[0]) };
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    /// <summary>Kept in a file in the user's application-data folder, written at every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "UnityStandIn", "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key) => Values.TryGetValue(key, out var v) ? v : "";

        public static void SetString(string key, string value)
        {
            // Newlines and tabs in a stored string come back as spaces, unlike Unity's
            // PlayerPrefs, which keeps strings as they were set.
            Values[key] = value.Replace('\n', ' ').Replace('\t', ' ');
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }
}
