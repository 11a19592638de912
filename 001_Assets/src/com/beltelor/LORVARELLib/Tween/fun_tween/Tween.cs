using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Tween.fun_tween {
  /// <summary>The value between start and end at progress t (0 is start, 1 is end; eases may go beyond).</summary>
  public delegate A TweenLerp<A>(A start, A end, float t);

  /// <summary>A value that goes from start to end over duration seconds, shaped by ease.</summary>
  public sealed class Tween<A> {
    public readonly A start, end;
    /// <summary>The values are changes to the target's own value rather than values to set.</summary>
    public readonly bool relative;
    public readonly Ease ease;
    public readonly float duration;
    readonly TweenLerp<A> lerp;

    public Tween(TweenLerp<A> lerp, A start, A end, bool relative, Ease ease, float duration) {
      this.lerp = lerp;
      this.start = start;
      this.end = end;
      this.relative = relative;
      this.ease = ease;
      this.duration = duration;
    }

    public A eval(float timePassed) {
      var t = duration > 0 ? Mathf.Clamp01(timePassed / duration) : timePassed >= 0 ? 1 : 0;
      return lerp(start, end, ease(t));
    }

    public override string ToString() =>
      $"{nameof(Tween)}({start} -> {end}, {nameof(duration)}: {duration}{(relative ? ", relative" : "")})";
  }

  public static class Tween {
    public static TweenCallback callback(Act<TweenCallback.Event> callback) => new TweenCallback(callback);
  }

  public static class TweenOps {
    public static readonly TweenLerp<float> float_ = Mathf.LerpUnclamped;
    public static readonly TweenLerp<Vector3> vector3 = Vector3.LerpUnclamped;
    public static readonly TweenLerp<Color> color = (s, e, t) => new Color(
      s.r + (e.r - s.r) * t, s.g + (e.g - s.g) * t, s.b + (e.b - s.b) * t, s.a + (e.a - s.a) * t
    );
    /// <summary>Values between the ends are rounded up, the ends themselves are exact.</summary>
    public static readonly TweenLerp<int> intCeiled = (s, e, t) => (int) Math.Ceiling(s + ((double) e - s) * t);

    public static Tween<A> tween<A>(TweenLerp<A> lerp, A start, A end, bool relative, Ease ease, float duration) =>
      new Tween<A>(lerp, start, end, relative, ease, duration);
  }
}
