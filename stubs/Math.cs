// Stand-in for the engine's math types (UnityEngine): vectors, colours, rotations about the axes,
// Mathf, Random and LayerMask, with the members the scripts use.
using System;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) : this(x, y, 0f) { }

    public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
    public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
    public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
  }

  /// <summary>A rotation kept as its Euler angles, each in [0, 360).</summary>
  public struct Quaternion {
    Vector3 angles;
    public static Quaternion identity { get { return new Quaternion(); } }
    public Vector3 eulerAngles { get { return angles; } }

    public static Quaternion Euler(Vector3 euler) {
      return new Quaternion { angles = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };
    }

    static float Wrap(float angle) {
      angle %= 360f;
      return angle < 0f ? angle + 360f : angle;
    }
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    public static Color white { get { return new Color(1f, 1f, 1f); } }
    public static Color Lerp(Color a, Color b, float t) {
      return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
  }

  public struct LayerMask {
    public int value;
    public static implicit operator int(LayerMask mask) { return mask.value; }
    public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
  }

  public static class Mathf {
    public const float PI = (float)Math.PI;
    public static float Min(float a, float b) { return Math.Min(a, b); }
    public static float Max(float a, float b) { return Math.Max(a, b); }
    public static float Abs(float f) { return Math.Abs(f); }
    public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    public static float Sin(float f) { return (float)Math.Sin(f); }
    public static float Ceil(float f) { return (float)Math.Ceiling(f); }
    public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
  }

  public static class Random {
    static System.Random random = new System.Random();
    public static float value { get { return (float)random.NextDouble(); } }
    public static float Range(float min, float max) { return min + (max - min) * value; }
  }
}
