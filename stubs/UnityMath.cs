// Stand-in for the game engine's vector and rotation maths (UnityEngine), handing on to
// System.Numerics. Angles are in degrees; Euler angles turn around z, then x, then y.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Each operator converts to the numerics type through the n property or the q field, computes
    /// there and wraps the result. eulerAngles reads yaw and pitch back from the rotated forward
    /// vector and roll from the rotated right and up vectors, each wrapped into 0 to 360 degrees.
    /// </summary>
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal N.Vector3 n => new N.Vector3(x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => n.Length();
        public float sqrMagnitude => n.LengthSquared();
        internal Vector3 normalized => magnitude > 1e-6f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.n * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.n / d);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        internal static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.n, b.n);
        public override string ToString() => FormattableString.Invariant($"({x:0.0}, {y:0.0}, {z:0.0})");
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        Quaternion(N.Quaternion q) { this.q = q; }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion a, Vector3 v) => new Vector3(N.Vector3.Transform(v.n, a.q));
        internal static Quaternion Inverse(Quaternion a) => new Quaternion(N.Quaternion.Inverse(a.q));
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp01(t)));

        static Quaternion AngleAxis(float angle, N.Vector3 axis) => new Quaternion(N.Quaternion.CreateFromAxisAngle(axis, angle * Mathf.Deg2Rad));
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, N.Vector3.UnitY) * AngleAxis(x, N.Vector3.UnitX) * AngleAxis(z, N.Vector3.UnitZ);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        /// <summary>Turns forward onto the given direction, with the top toward up.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            var f = forward.normalized;
            if (f.sqrMagnitude == 0) return identity;
            var level = Euler(-MathF.Asin(Math.Clamp(f.y, -1, 1)) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
            float roll = MathF.Atan2(-Vector3.Dot(up, level * new Vector3(1, 0, 0)), Vector3.Dot(up, level * Vector3.up));
            return level * AngleAxis(roll * Mathf.Rad2Deg, N.Vector3.UnitZ);
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * new Vector3(1, 0, 0);
                return new Vector3(Wrap(-MathF.Asin(Math.Clamp(f.y, -1, 1))), Wrap(MathF.Atan2(f.x, f.z)), Wrap(MathF.Atan2(r.y, u.y)));
            }
        }

        static float Wrap(float radians) => (radians * Mathf.Rad2Deg % 360 + 360) % 360;
    }

    public static class Mathf
    {
        internal const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;

        /// <summary>Below min gives min, else above max gives max, in that order, as the engine does.</summary>
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Abs(float f) => Math.Abs(f);

        public static float LerpAngle(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 360) % 360;
            if (delta > 180) delta -= 360;
            return a + delta * Clamp01(t);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }
}
