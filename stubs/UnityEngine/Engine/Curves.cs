// Stand-in for Unity's AnimationCurve (with Keyframe) and Gradient (with its colour and alpha keys).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

  [Serializable]
  public struct Keyframe {
    [SerializeField] float m_Time, m_Value, m_InTangent, m_OutTangent;

    public Keyframe(float time, float value) : this(time, value, 0, 0) {}

    public Keyframe(float time, float value, float inTangent, float outTangent) {
      m_Time = time;
      m_Value = value;
      m_InTangent = inTangent;
      m_OutTangent = outTangent;
    }

    public float time { get => m_Time; set => m_Time = value; }
    public float value { get => m_Value; set => m_Value = value; }
    public float inTangent { get => m_InTangent; set => m_InTangent = value; }
    public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
  }

  /// <summary>
  /// Keys sorted by time. Between two keys the curve is the cubic Hermite curve through their values
  /// with their tangents, as in Unity: tangents equal to the slope (AnimationCurve.Linear) give a
  /// straight line, zero tangents (new Keyframe(t, v)) ease in and out, an infinite tangent holds the
  /// value. Before the first key and after the last the curve holds the end value.
  /// </summary>
  [Serializable]
  public class AnimationCurve {
    [SerializeField] List<Keyframe> m_Curve = new List<Keyframe>();

    public AnimationCurve() {}
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

    public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
    public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

    public Keyframe[] keys {
      get => m_Curve.ToArray();
      set => m_Curve = value.OrderBy(k => k.time).ToList();
    }

    public int length => m_Curve.Count;
    public Keyframe this[int index] => m_Curve[index];

    public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

    /// <summary>-1 when a key already sits at that time.</summary>
    public int AddKey(Keyframe key) {
      if (m_Curve.Any(k => k.time == key.time)) return -1;
      var index = m_Curve.Count(k => k.time < key.time);
      m_Curve.Insert(index, key);
      return index;
    }

    public int MoveKey(int index, Keyframe key) {
      m_Curve.RemoveAt(index);
      var at = m_Curve.Count(k => k.time < key.time);
      m_Curve.Insert(at, key);
      return at;
    }

    public void RemoveKey(int index) => m_Curve.RemoveAt(index);

    public float Evaluate(float time) {
      if (m_Curve.Count == 0) return 0;
      var first = m_Curve[0];
      var last = m_Curve[m_Curve.Count - 1];
      if (m_Curve.Count == 1 || time <= first.time) return first.value;
      if (time >= last.time) return last.value;
      var i = 1;
      while (m_Curve[i].time < time) i++;
      var k0 = m_Curve[i - 1];
      var k1 = m_Curve[i];
      var dt = k1.time - k0.time;
      if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
      var t = (time - k0.time) / dt;
      float t2 = t * t, t3 = t2 * t;
      return (2 * t3 - 3 * t2 + 1) * k0.value + (t3 - 2 * t2 + t) * k0.outTangent * dt
        + (-2 * t3 + 3 * t2) * k1.value + (t3 - t2) * k1.inTangent * dt;
    }

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
      var slope = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
      return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, slope), new Keyframe(timeEnd, valueEnd, slope, 0));
    }

    public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
      new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));

    public static AnimationCurve Constant(float timeStart, float timeEnd, float value) =>
      Linear(timeStart, value, timeEnd, value);
  }

  [Serializable]
  public struct GradientColorKey {
    public Color color;
    public float time;
    public GradientColorKey(Color col, float time) { color = col; this.time = time; }
  }

  [Serializable]
  public struct GradientAlphaKey {
    public float alpha;
    public float time;
    public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
  }

  public enum GradientMode { Blend = 0, Fixed = 1 }

  /// <summary>
  /// Colour keys and alpha keys are separate; Evaluate blends each between its neighbouring keys
  /// (or, in Fixed mode, takes the first key at or after the time). A new gradient is opaque white.
  /// </summary>
  [Serializable]
  public class Gradient {
    [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
    [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
    [SerializeField] GradientMode m_Mode;

    public GradientMode mode { get => m_Mode; set => m_Mode = value; }

    public GradientColorKey[] colorKeys {
      get => (GradientColorKey[]) m_ColorKeys.Clone();
      set => m_ColorKeys = value.OrderBy(k => k.time).ToArray();
    }

    public GradientAlphaKey[] alphaKeys {
      get => (GradientAlphaKey[]) m_AlphaKeys.Clone();
      set => m_AlphaKeys = value.OrderBy(k => k.time).ToArray();
    }

    public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
      this.colorKeys = colorKeys;
      this.alphaKeys = alphaKeys;
    }

    public Color Evaluate(float time) {
      var c = sample(m_ColorKeys, k => k.time, time, k => k.color, Color.Lerp, Color.white);
      var a = sample(m_AlphaKeys, k => k.time, time, k => k.alpha, Mathf.Lerp, 1f);
      return new Color(c.r, c.g, c.b, a);
    }

    V sample<K, V>(K[] keys, Func<K, float> timeOf, float time, Func<K, V> valueOf, Func<V, V, float, V> lerp, V none) {
      if (keys.Length == 0) return none;
      if (time <= timeOf(keys[0])) return valueOf(keys[0]);
      for (var i = 1; i < keys.Length; i++) {
        var t1 = timeOf(keys[i]);
        if (time > t1) continue;
        if (m_Mode == GradientMode.Fixed) return valueOf(keys[i]);
        var t0 = timeOf(keys[i - 1]);
        return lerp(valueOf(keys[i - 1]), valueOf(keys[i]), t1 == t0 ? 1 : (time - t0) / (t1 - t0));
      }
      return valueOf(keys[keys.Length - 1]);
    }
  }
}
