// A stand-in for the small types of Unity that WordCrow calls; not the engine.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }
    }

    public class Sprite : Object
    {
    }

    public enum KeyCode
    {
        None = 0,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Mathf
    {
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>An int from min to max, max left out.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        /// <summary>
        /// The result never reaches max here, while Unity's float Range can return max itself.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    /// <summary>The screen's size; a setting of the stand-in (landscape by default).</summary>
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    /// <summary>The data and cache folders: settings of the stand-in, set by the start (never a fixed path).</summary>
    public static class Application
    {
        public static string persistentDataPath { get; set; }
        public static string temporaryCachePath { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// Unity measures deltaTime from the real length of each frame, while this stub counts every
    /// frame as 0.05 seconds.
    /// </summary>
    public static class Time
    {
        /// <summary>The fixed length of one frame of the player loop.</summary>
        public static float deltaTime { get { return 0.05f; } }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped here, while Unity's HeaderAttribute keeps it in a public
        /// header field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute
    {
    }
}
