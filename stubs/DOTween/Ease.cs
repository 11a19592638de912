// Stand-in for DOTween (DG.Tweening): its enums, callback and accessor delegates, and the eases,
// which are Robert Penner's easing equations over a normalized time (0..1).
using System;

namespace DG.Tweening {
  /// <summary>
  /// Unlike DOTween's Ease, this enum has no Flash, InFlash, OutFlash or InOutFlash eases and none
  /// of DOTween's internal values, so code that names them won't compile against this stub.
  /// </summary>
  public enum Ease {
    Unset, Linear,
    InSine, OutSine, InOutSine,
    InQuad, OutQuad, InOutQuad,
    InCubic, OutCubic, InOutCubic,
    InQuart, OutQuart, InOutQuart,
    InQuint, OutQuint, InOutQuint,
    InExpo, OutExpo, InOutExpo,
    InCirc, OutCirc, InOutCirc,
    InElastic, OutElastic, InOutElastic,
    InBack, OutBack, InOutBack,
    InBounce, OutBounce, InOutBounce
  }

  /// <summary>Restart: each loop from the start. Yoyo: every other loop backwards. Incremental: each loop goes on from the last one's end.</summary>
  public enum LoopType { Restart, Yoyo, Incremental }

  /// <summary>Every kind but Manual runs once a frame, after LateUpdate; Manual runs on DOTween.ManualUpdate.</summary>
  public enum UpdateType { Normal, Late, Fixed, Manual }

  public enum AutoPlay { None, AutoPlaySequences, AutoPlayTweeners, All }
  public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8, W = 16 }
  public enum PathType { Linear, CatmullRom }
  public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
  public enum OrientType { None, ToPath, LookAtTransform, LookAtPosition }

  public delegate void TweenCallback();
  public delegate void TweenCallback<in T>(T value);

  static class EaseManager {
    const float HalfPi = (float) (Math.PI / 2), TwoPi = (float) (Math.PI * 2);

    /// <summary>The eased fraction at time t (0..1) of the tween.</summary>
    internal static float evaluate(Ease ease, float t, float overshootOrAmplitude, float period) {
      switch (ease) {
        case Ease.Unset:
          return evaluate(DOTween.defaultEaseType == Ease.Unset ? Ease.OutQuad : DOTween.defaultEaseType, t, overshootOrAmplitude, period);
        case Ease.Linear: return t;
        case Ease.InSine: return 1 - (float) Math.Cos(t * HalfPi);
        case Ease.OutSine: return (float) Math.Sin(t * HalfPi);
        case Ease.InOutSine: return -0.5f * ((float) Math.Cos(Math.PI * t) - 1);
        case Ease.InQuad: return t * t;
        case Ease.OutQuad: return -t * (t - 2);
        case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - pow(-2 * t + 2, 2) / 2;
        case Ease.InCubic: return t * t * t;
        case Ease.OutCubic: return pow(t - 1, 3) + 1;
        case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : pow(2 * t - 2, 3) / 2 + 1;
        case Ease.InQuart: return pow(t, 4);
        case Ease.OutQuart: return 1 - pow(t - 1, 4);
        case Ease.InOutQuart: return t < 0.5f ? 8 * pow(t, 4) : 1 - pow(-2 * t + 2, 4) / 2;
        case Ease.InQuint: return pow(t, 5);
        case Ease.OutQuint: return pow(t - 1, 5) + 1;
        case Ease.InOutQuint: return t < 0.5f ? 16 * pow(t, 5) : pow(2 * t - 2, 5) / 2 + 1;
        case Ease.InExpo: return t == 0 ? 0 : pow(2, 10 * (t - 1));
        case Ease.OutExpo: return t == 1 ? 1 : 1 - pow(2, -10 * t);
        case Ease.InOutExpo:
          if (t == 0 || t == 1) return t;
          return t < 0.5f ? pow(2, 20 * t - 10) / 2 : (2 - pow(2, -20 * t + 10)) / 2;
        case Ease.InCirc: return 1 - (float) Math.Sqrt(1 - t * t);
        case Ease.OutCirc: return (float) Math.Sqrt(1 - (t - 1) * (t - 1));
        case Ease.InOutCirc:
          return t < 0.5f
            ? (1 - (float) Math.Sqrt(1 - 4 * t * t)) / 2
            : ((float) Math.Sqrt(1 - pow(-2 * t + 2, 2)) + 1) / 2;
        case Ease.InElastic: {
          if (t == 0 || t == 1) return t;
          var (a, p, s) = elastic(overshootOrAmplitude, period == 0 ? 0.3f : period);
          t -= 1;
          return -(a * pow(2, 10 * t) * (float) Math.Sin((t - s) * TwoPi / p));
        }
        case Ease.OutElastic: {
          if (t == 0 || t == 1) return t;
          var (a, p, s) = elastic(overshootOrAmplitude, period == 0 ? 0.3f : period);
          return a * pow(2, -10 * t) * (float) Math.Sin((t - s) * TwoPi / p) + 1;
        }
        case Ease.InOutElastic: {
          if (t == 0 || t == 1) return t;
          var (a, p, s) = elastic(overshootOrAmplitude, period == 0 ? 0.3f * 1.5f : period);
          t = 2 * t - 1;
          return t < 0
            ? -0.5f * a * pow(2, 10 * t) * (float) Math.Sin((t - s) * TwoPi / p)
            : 0.5f * a * pow(2, -10 * t) * (float) Math.Sin((t - s) * TwoPi / p) + 1;
        }
        case Ease.InBack: return inBack(t, overshootOrAmplitude);
        case Ease.OutBack: return 1 - inBack(1 - t, overshootOrAmplitude);
        case Ease.InOutBack: {
          var s = overshootOrAmplitude * 1.525f;
          return t < 0.5f ? inBack(2 * t, s) / 2 : 1 - inBack(2 - 2 * t, s) / 2;
        }
        case Ease.InBounce: return 1 - outBounce(1 - t);
        case Ease.OutBounce: return outBounce(t);
        case Ease.InOutBounce: return t < 0.5f ? (1 - outBounce(1 - 2 * t)) / 2 : (1 + outBounce(2 * t - 1)) / 2;
        default: throw new ArgumentOutOfRangeException(nameof(ease), ease, null);
      }
    }

    static float pow(float x, float p) => (float) Math.Pow(x, p);

    /// <summary>Amplitude, period and phase shift of an elastic ease; an amplitude below 1 counts as 1.</summary>
    static (float a, float p, float s) elastic(float amplitude, float period) =>
      amplitude < 1
        ? (1, period, period / 4)
        : (amplitude, period, period / TwoPi * (float) Math.Asin(1 / amplitude));

    static float inBack(float t, float s) => t * t * ((s + 1) * t - s);

    static float outBounce(float t) {
      const float n = 7.5625f, d = 2.75f;
      if (t < 1 / d) return n * t * t;
      if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
      if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
      return n * (t -= 2.625f / d) * t + 0.984375f;
    }
  }
}

namespace DG.Tweening.Core {
  public delegate T DOGetter<out T>();
  public delegate void DOSetter<in T>(T pNewValue);
}
