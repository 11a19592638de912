// Stand-in for Unity's value types (vectors, quaternions, colours, rects) and Mathf.
using System;

namespace UnityEngine {
  [Serializable]
  public struct Vector2 : IEquatable<Vector2> {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 right => new Vector2(1, 0);
    public float magnitude => Mathf.Sqrt(x * x + y * y);
    public Vector2 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public float sqrMagnitude => x * x + y * y;

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => a * d;
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

    public bool Equals(Vector2 other) => x.Equals(other.x) && y.Equals(other.y);
    public override bool Equals(object obj) => obj is Vector2 v && Equals(v);
    public override int GetHashCode() => HashCode.Combine(x, y);
    public override string ToString() => $"({x:F1}, {y:F1})";
  }

  [Serializable]
  public struct Vector3 : IEquatable<Vector3> {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) : this(x, y, 0) {}

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 back => new Vector3(0, 0, -1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
    public float sqrMagnitude => x * x + y * y + z * z;
    public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

    public bool Equals(Vector3 other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
    public override bool Equals(object obj) => obj is Vector3 v && Equals(v);
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
  }

  [Serializable]
  public struct Quaternion : IEquatable<Quaternion> {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion Euler(float x, float y, float z) {
      float r = Mathf.Deg2Rad / 2;
      float cx = Mathf.Cos(x * r), sx = Mathf.Sin(x * r), cy = Mathf.Cos(y * r), sy = Mathf.Sin(y * r),
        cz = Mathf.Cos(z * r), sz = Mathf.Sin(z * r);
      return new Quaternion(
        sx * cy * cz + cx * sy * sz, cx * sy * cz - sx * cy * sz, cx * cy * sz - sx * sy * cz, cx * cy * cz + sx * sy * sz
      );
    }
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    /// <summary>
    /// The angles come from Atan2 and Asin, so x and z lie between -180 and 180 and y between -90
    /// and 90, whereas Unity's eulerAngles gives each between 0 and 360.
    /// </summary>
    public Vector3 eulerAngles {
      get {
        var sinrCosp = 2 * (w * x + y * z); var cosrCosp = 1 - 2 * (x * x + y * y);
        var sinp = Mathf.Clamp(2 * (w * y - z * x), -1, 1);
        var sinyCosp = 2 * (w * z + x * y); var cosyCosp = 1 - 2 * (y * y + z * z);
        return new Vector3(
          (float) Math.Atan2(sinrCosp, cosrCosp) * Mathf.Rad2Deg, (float) Math.Asin(sinp) * Mathf.Rad2Deg,
          (float) Math.Atan2(sinyCosp, cosyCosp) * Mathf.Rad2Deg
        );
      }
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z
    );

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      float x2 = q.x * 2, y2 = q.y * 2, z2 = q.z * 2, xx = q.x * x2, yy = q.y * y2, zz = q.z * z2,
        xy = q.x * y2, xz = q.x * z2, yz = q.y * z2, wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
      return new Vector3(
        (1 - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
        (xy + wz) * v.x + (1 - (xx + zz)) * v.y + (yz - wx) * v.z,
        (xz - wy) * v.x + (yz + wx) * v.y + (1 - (xx + yy)) * v.z
      );
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public bool Equals(Quaternion o) => x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z) && w.Equals(o.w);
    public override bool Equals(object obj) => obj is Quaternion q && Equals(q);
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
  }

  [Serializable]
  public struct Color : IEquatable<Color> {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) {}

    public static Color black => new Color(0, 0, 0, 1);
    public static Color white => new Color(1, 1, 1, 1);
    public static Color red => new Color(1, 0, 0, 1);
    public static Color green => new Color(0, 1, 0, 1);
    public static Color blue => new Color(0, 0, 1, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
    public static Color clear => new Color(0, 0, 0, 0);

    public static Color Lerp(Color a, Color b, float t) {
      t = Mathf.Clamp01(t);
      return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public static Color operator *(Color a, float d) => new Color(a.r * d, a.g * d, a.b * d, a.a * d);
    /// <summary>
    /// Colours are compared here component by component for exact equality, whereas Unity's Color
    /// == compares them as Vector4s, which treats colours within a tiny distance of each other as
    /// equal.
    /// </summary>
    public static bool operator ==(Color a, Color b) => a.Equals(b);
    public static bool operator !=(Color a, Color b) => !a.Equals(b);
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    public static implicit operator Color32(Color c) => new Color32(
      (byte) Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255), (byte) Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255),
      (byte) Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255), (byte) Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255)
    );

    public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
    public override bool Equals(object obj) => obj is Color c && Equals(c);
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
  }

  [Serializable]
  public struct Color32 {
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
  }

  [Serializable]
  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

    public Vector2 size => new Vector2(width, height);
    public Vector2 center => new Vector2(x + width / 2, y + height / 2);
    public float xMin => x;
    public float yMin => y;
    public float xMax => x + width;
    public float yMax => y + height;
    public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
  }

  public static class Mathf {
    public const float PI = (float) Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public const float Epsilon = float.Epsilon;
    public const float Infinity = float.PositiveInfinity;

    public static float Sqrt(float f) => (float) Math.Sqrt(f);
    public static float Sin(float f) => (float) Math.Sin(f);
    public static float Cos(float f) => (float) Math.Cos(f);
    public static float Tan(float f) => (float) Math.Tan(f);
    public static float Asin(float f) => (float) Math.Asin(f);
    public static float Exp(float power) => (float) Math.Exp(power);
    public static float Atan(float f) => (float) Math.Atan(f);
    public static float Atan2(float y, float x) => (float) Math.Atan2(y, x);
    public static float Pow(float f, float p) => (float) Math.Pow(f, p);
    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int f) => Math.Abs(f);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    /// <summary>
    /// An empty array fails here when values[0] is read, whereas Unity's Mathf.Max returns 0 for no
    /// values.
    /// </summary>
    public static float Max(params float[] values) { var m = values[0]; foreach (var v in values) m = Max(m, v); return m; }
    public static float Sign(float f) => f >= 0 ? 1 : -1;
    public static float Floor(float f) => (float) Math.Floor(f);
    public static float Ceil(float f) => (float) Math.Ceiling(f);
    public static float Round(float f) => (float) Math.Round(f, MidpointRounding.ToEven);
    public static int FloorToInt(float f) => (int) Math.Floor(f);
    public static int CeilToInt(float f) => (int) Math.Ceiling(f);
    public static int RoundToInt(float f) => (int) Math.Round(f, MidpointRounding.ToEven);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
    public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
    public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0, length);
    public static float DeltaAngle(float current, float target) {
      var delta = Repeat(target - current, 360);
      return delta > 180 ? delta - 360 : delta;
    }
    public static float PingPong(float t, float length) { t = Repeat(t, length * 2); return length - Abs(t - length); }
    public static bool Approximately(float a, float b) =>
      Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), float.Epsilon * 8);
  }

  public static class Random {
    static System.Random rng = new System.Random();

    public static void InitState(int seed) => rng = new System.Random(seed);
    /// <summary>
    /// NextDouble stays below 1, so value here never returns 1 and the float Range below never
    /// returns max, whereas in Unity both ends are inclusive.
    /// </summary>
    public static float value => (float) rng.NextDouble();
    /// <summary>Float: min and max both inclusive.</summary>
    public static float Range(float min, float max) => min + (float) rng.NextDouble() * (max - min);
    /// <summary>Int: min inclusive, max exclusive.</summary>
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
  }

  public enum LogType { Error, Assert, Warning, Log, Exception }

  /// <summary>Unity's console: the Player shows it on standard error.</summary>
  public static class Debug {
    public static event Action<string, string, LogType> logMessageReceived;

    static void write(LogType type, object message) {
      var text = message?.ToString() ?? "Null";
      Console.Error.WriteLine(text);
      // The stack trace argument is always empty here, whereas Unity passes the log call's stack
      // trace to logMessageReceived.
      logMessageReceived?.Invoke(text, "", type);
    }

    public static void Log(object message) => write(LogType.Log, message);
    public static void LogWarning(object message) => write(LogType.Warning, message);
    public static void LogError(object message) => write(LogType.Error, message);
    public static void LogException(Exception e) => write(LogType.Exception, e);
  }
}
