// A plain stand-in for the Unity engine's vector and number helpers that the scripts call.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    // Rotation is only passed on by the scripts, never read, so it holds nothing.
    public struct Quaternion
    {
    }

    public static class Mathf
    {
        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0, 1);
        }

        // Smooth value noise in 0..1: random heights on a whole-number grid, blended smoothly.
        public static float PerlinNoise(float x, float y)
        {
            int gx = (int)Math.Floor(x), gy = (int)Math.Floor(y);
            float fx = Smooth(x - gx), fy = Smooth(y - gy);
            return Lerp(Lerp(Height(gx, gy), Height(gx + 1, gy), fx),
                        Lerp(Height(gx, gy + 1), Height(gx + 1, gy + 1), fx), fy);
        }

        static float Smooth(float t)
        {
            return t * t * (3 - 2 * t);
        }

        static float Height(int x, int y)
        {
            uint h = unchecked((uint)(x * 374761393 + y * 668265263));
            h = unchecked((h ^ (h >> 13)) * 1274126177);
            return (h ^ (h >> 16)) / (float)uint.MaxValue;
        }
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();

        public static float value
        {
            get { return (float)source.NextDouble(); }
        }

        // As in Unity, the int form leaves out its upper bound.
        public static int Range(int min, int max)
        {
            return source.Next(min, max);
        }
    }
}
