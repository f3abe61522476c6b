// A plain stand-in for the Unity engine: vectors, colours and the static helpers the scripts call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /***Equal when closer than 1e-5, as in Unity***/
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => (x, y).GetHashCode();

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    /***Holds the rotation as angles in degrees***/
    public struct Quaternion
    {
        public Vector3 eulerAngles;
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
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Exp(float power) => (float)Math.Exp(power);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /***Both ends inclusive***/
        public static float Range(float min, float max)
        {
            return min + (float)(random.Next() / (double)(int.MaxValue - 1)) * (max - min);
        }

        /***The top is exclusive; equal bounds give min, and reversed bounds are swapped***/
        public static int Range(int min, int max)
        {
            return min == max ? min : random.Next(Math.Min(min, max), Math.Max(min, max));
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at the Engine's 1/60 s frame. Unlike Unity, it does not vary with frame time, and
        /// inside FixedUpdate it gives 1/60 rather than the 0.02 s fixed step.
        /// </summary>
        public static float deltaTime => 1f / 60f;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
