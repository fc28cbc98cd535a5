// Stands in for Unity's engine (not the real engine): vectors, colours, rects, curves, Mathf and Random.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0f) { }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public void Normalize() { this = normalized; }

        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var n = axis.normalized;
            double half = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + 2w(u×v) + 2u×(u×v), u = (x, y, z)
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2f;
            return v + t * q.w + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        /// <summary>
        /// With a negative width or height this stub swaps the edges, so such a rect still contains
        /// points, unlike Unity, where this overload returns false for them unless the allowInverse
        /// overload is called with true.
        /// </summary>
        public bool Contains(Vector3 point)
        {
            return point.x >= Math.Min(x, x + width) && point.x < Math.Max(x, x + width)
                && point.y >= Math.Min(y, y + height) && point.y < Math.Max(y, y + height);
        }
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        /// <summary>
        /// The constructor keeps the caller's array, so later edits to it or to this field change
        /// the curve, unlike Unity, where keys is a property whose getter returns a copy.
        /// </summary>
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
    }

    // xorshift128, seeded as Unity seeds it; Range(int) excludes max, Range(float) includes it.
    public static class Random
    {
        static uint s0, s1, s2, s3;
        static bool seeded;

        public static void InitState(int seed)
        {
            s0 = (uint)seed;
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
            seeded = true;
        }

        static uint Next()
        {
            if (!seeded) InitState(Environment.TickCount);
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
        }

        public static float Range(float min, float max) { return min + (max - min) * ((Next() & 0x7FFFFF) / 8388607f); }

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (max > min) return (int)(min + Next() % (uint)((long)max - min));
            return (int)(min - Next() % (uint)((long)min - max));
        }
    }
}
