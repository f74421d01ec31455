// Stand-in for the Unity engine API: vectors, quaternions (Euler order Z, X, Y), Mathf, colours,
// LayerMask and Random.
using System;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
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

    public static Vector3 zero => new Vector3(0f, 0f, 0f);
    public static Vector3 one => new Vector3(1f, 1f, 1f);
    public static Vector3 up => new Vector3(0f, 1f, 0f);
    public static Vector3 forward => new Vector3(0f, 0f, 1f);
    public static Vector3 right => new Vector3(1f, 0f, 0f);

    /// <summary>
    /// Any index other than 0 or 1 gives z in this stub, where Unity throws
    /// IndexOutOfRangeException for an index outside 0..2. Unity's indexer can also be assigned;
    /// this one is read-only.
    /// </summary>
    public float this[int index] => index == 0 ? x : (index == 1 ? y : z);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => (float)Math.Sqrt(sqrMagnitude);
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 v && this == v;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        Vector3 n = axis.normalized;
        double half = angle * Mathf.Deg2Rad * 0.5;
        float s = (float)Math.Sin(half);
        return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
    }

    // Turns z degrees about the z axis, then x about the x axis, then y about the y axis.
    public static Quaternion Euler(float x, float y, float z) =>
        AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

    // The angles that Euler takes back to this rotation, each in 0..360.
    public Vector3 eulerAngles
    {
        get
        {
            float m00 = 1f - 2f * (y * y + z * z), m02 = 2f * (x * z + w * y), m10 = 2f * (x * y + w * z);
            float m11 = 1f - 2f * (x * x + z * z), m12 = 2f * (y * z - w * x), m20 = 2f * (x * z - w * y);
            float m22 = 1f - 2f * (x * x + y * y), sx = Mathf.Clamp(-m12, -1f, 1f);
            bool gimbal = Math.Abs(sx) > 0.99999f;
            double ex = Math.Asin(sx), ey = gimbal ? Math.Atan2(-m20, m00) : Math.Atan2(m02, m22);
            double ez = gimbal ? 0.0 : Math.Atan2(m10, m11);
            return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
        }
    }

    static float Wrap(double radians)
    {
        float a = (float)(radians * Mathf.Rad2Deg % 360.0);
        a = a < 0f ? a + 360f : a;
        return a >= 360f ? 0f : a;
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
    static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

    internal Quaternion Normalized()
    {
        float m = (float)Math.Sqrt(Dot(this, this));
        return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
    }

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Mathf.Clamp01(t);
        float s = Dot(a, b) < 0f ? -t : t;
        return new Quaternion(a.x * (1f - t) + b.x * s, a.y * (1f - t) + b.y * s, a.z * (1f - t) + b.z * s, a.w * (1f - t) + b.w * s).Normalized();
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        t = Mathf.Clamp01(t);
        a = a.Normalized();
        b = b.Normalized();
        float d = Math.Abs(Dot(a, b));
        if (d > 0.9995f)
        {
            return Lerp(a, b, t);
        }
        double angle = Math.Acos(d), sin = Math.Sin(angle);
        float wa = (float)(Math.Sin((1 - t) * angle) / sin), wb = (float)(Math.Sin(t * angle) / sin);
        wb = Dot(a, b) < 0f ? -wb : wb;
        return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb).Normalized();
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        // v + 2w(u x v) + 2u x (u x v), with u the vector part.
        Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2f;
        return v + t * q.w + Vector3.Cross(u, t);
    }

    public static bool operator ==(Quaternion a, Quaternion b) => Math.Abs(Dot(a, b)) > 0.999999f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    public override bool Equals(object o) => o is Quaternion q && this == q;
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
}

public static class Mathf
{
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public const float Infinity = float.PositiveInfinity;

    public static float Abs(float f) => Math.Abs(f);
    public static int Max(int a, int b) => Math.Max(a, b);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);
    public static float Clamp01(float value) => Clamp(value, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;

    public static float LerpAngle(float a, float b, float t)
    {
        float delta = (b - a) % 360f;
        delta = delta > 180f ? delta - 360f : (delta < -180f ? delta + 360f : delta);
        return a + delta * Clamp01(t);
    }

    // A critically damped spring that settles in about smoothTime, stepped exactly by deltaTime
    // and stopped at the target instead of passing it.
    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
    {
        // Unity's SmoothDamp approximates the exponential with a polynomial and also takes
        // maxSpeed and deltaTime arguments. Its values can therefore differ slightly from this
        // stub's exact decay.
        float dt = Time.deltaTime, omega = 2f / Math.Max(0.0001f, smoothTime);
        if (dt <= 0f)
        {
            return current;
        }
        float offset = current - target, decay = (float)Math.Exp(-omega * dt);
        float drift = (currentVelocity + omega * offset) * dt;
        float result = target + (offset + drift) * decay;
        currentVelocity = (currentVelocity - omega * drift) * decay;
        if (target - current > 0f == result > target)
        {
            result = target;
            currentVelocity = 0f;
        }
        return result;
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

    public static Color white => new Color(1f, 1f, 1f);
    public static Color black => new Color(0f, 0f, 0f);
    public static Color red => new Color(1f, 0f, 0f);
    public static Color green => new Color(0f, 1f, 0f);

    public static bool operator ==(Color x, Color y) =>
        Math.Abs(x.r - y.r) < 1e-5f && Math.Abs(x.g - y.g) < 1e-5f && Math.Abs(x.b - y.b) < 1e-5f && Math.Abs(x.a - y.a) < 1e-5f;
    public static bool operator !=(Color x, Color y) => !(x == y);
    public override bool Equals(object o) => o is Color c && this == c;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
}

public struct Color32
{
    public byte r, g, b, a;

    public Color32(byte r, byte g, byte b, byte a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    public static bool operator ==(Color32 x, Color32 y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
    public static bool operator !=(Color32 x, Color32 y) => !(x == y);
    public override bool Equals(object o) => o is Color32 c && this == c;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
}

public struct LayerMask
{
    int m_Mask;

    public static implicit operator int(LayerMask mask) => mask.m_Mask;
    public static implicit operator LayerMask(int mask) => new LayerMask { m_Mask = mask };
}

public static class Random
{
    /// <summary>
    /// Seeded with 0 here, and reseeded with 0 by Engine.Reset, so every run gives the same
    /// sequence. Unity seeds its generator differently at each start.
    /// </summary>
    internal static System.Random rng = new System.Random(0);

    // min and max both included.
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

    // max not included.
    public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
}
