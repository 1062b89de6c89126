// Stand-in for UnityEngine and Unity.Mathematics: only the members the mod, DinoLib, Fisobs' replacement and the host call.
using System;
using System.Collections.Generic;
using System.Globalization;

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

        public static Vector2 zero => new(0f, 0f);
        public static Vector2 up => new(0f, 1f);
        public static Vector2 down => new(0f, -1f);
        public float sqrMagnitude => x * x + y * y;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector2 normalized => magnitude > 1E-05f ? this / magnitude : zero;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1E-10f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static Vector2 ClampMagnitude(Vector2 v, float max) => v.magnitude > max ? v.normalized * max : v;

        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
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

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new(1f, 1f, 1f);
        public static Color red => new(1f, 0f, 0f);
        public static Color green => new(0f, 1f, 0f);
        public static Color cyan => new(0f, 1f, 1f);
        public static Color yellow => new(1f, 0.92156863f, 0.015686275f);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Rad2Deg = 180f / PI;
        public const float Deg2Rad = PI / 180f;

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);

        public static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            return delta > 180f ? delta - 360f : delta;
        }

        public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);

        public static float MoveTowardsAngle(float current, float target, float maxDelta)
        {
            float delta = DeltaAngle(current, target);
            return Math.Abs(delta) <= maxDelta ? current + delta : current + Sign(delta) * maxDelta;
        }
    }

    public static class Random
    {
        private static System.Random random = new();

        /// <summary>
        /// NextDouble never returns 1, so this value lies in [0, 1), unlike Unity, whose
        /// Random.value can return 1.
        /// </summary>
        public static float value => (float)random.NextDouble();

        /// <summary>
        /// Seeding swaps in a new System.Random, so a given seed yields a different sequence than
        /// it would in Unity, which uses its own generator.
        /// </summary>
        public static void InitState(int seed) => random = new System.Random(seed);

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    }

    public static class Debug
    {
        /// <summary>
        /// Writes only to the console, unlike Unity, which sends the message to its own log and
        /// editor console.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // Opens nothing: the host reads what was asked for.
        public static readonly List<string> openedURLs = new();

        public static void OpenURL(string url) => openedURLs.Add(url);
    }

    public static class Input
    {
        // Set by the host: left, right and middle mouse button.
        public static readonly bool[] mouseButtons = new bool[3];

        public static bool GetMouseButton(int button) => mouseButtons[button];
    }

    /// <summary>
    /// Empty here and with no base class, unlike Unity, where MonoBehaviour derives from Behaviour
    /// and Component.
    /// </summary>
    public class MonoBehaviour
    {
    }
}

namespace UnityEngine.Diagnostics
{
    public enum ForcedCrashCategory
    {
        FatalError
    }

    public static class Utils
    {
        // Ends the game loop as a crash would: the host catches this exception.
        public static void ForceCrash(ForcedCrashCategory crashCategory) => throw new Exception("ForceCrash: " + crashCategory);
    }
}

namespace Unity.Mathematics
{
    /// <summary>
    /// Empty in this stub, unlike Unity.Mathematics, whose math class holds its functions and
    /// constants.
    /// </summary>
    public static class math
    {
    }
}
