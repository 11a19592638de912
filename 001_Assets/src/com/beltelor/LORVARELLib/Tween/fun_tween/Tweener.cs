using System;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Tween.fun_tween.path;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Tween.fun_tween {
  /// <summary>Gives the value to the target and returns it; relative says the value is a change to the target's own.</summary>
  public delegate A TweenMutator<A, in T>(A value, T target, bool relative);

  /// <summary>A tween whose values are given to a target.</summary>
  public sealed class Tweener<A, T> : TweenTimelineElement {
    public readonly Tween<A> tween;
    public readonly T target;
    readonly TweenMutator<A, T> mutator;

    public Tweener(Tween<A> tween, T target, TweenMutator<A, T> mutator) {
      this.tween = tween;
      this.target = target;
      this.mutator = mutator;
    }

    public float duration => tween.duration;

    public void setRelativeTimePassed(float previousTimePassed, float timePassed, bool cycleCallback = true) =>
      mutator(tween.eval(timePassed), target, tween.relative);

    public override string ToString() => $"{nameof(Tweener)}({tween}, {nameof(target)}: {target})";
  }

  /// <summary>
  /// Tweeners of the values that callers animate. They are plain static methods so that a
  /// using static of this class brings them in; TweenerExts has the ones called as extensions.
  /// </summary>
  public static class Tweener {
    public static Tweener<A, T> a<A, T>(Tween<A> tween, T target, TweenMutator<A, T> mutator) =>
      new Tweener<A, T>(tween, target, mutator);

    public static Tweener<float, Unit> tweenFloat(float start, float end, Ease ease, float time, Act<float> setValue) =>
      a(TweenOps.tween(TweenOps.float_, start, end, false, ease, time), F.unit, (v, _, __) => {
        setValue(v);
        return v;
      });

    public static Tweener<Vector3, Transform> tweenPosition(
      Transform transform, Vector3 start, Vector3 end, Ease ease, float time
    ) => a(TweenOps.tween(TweenOps.vector3, start, end, false, ease, time), transform, (v, t, _) => t.position = v);

    public static Tweener<Vector3, Transform> tweenLocalPosition(
      Transform transform, Vector3 start, Vector3 end, Ease ease, float time
    ) => a(TweenOps.tween(TweenOps.vector3, start, end, false, ease, time), transform, (v, t, _) => t.localPosition = v);

    /// <summary>From the given point to the local position that the transform has now.</summary>
    public static Tweener<Vector3, Transform> tweenLocalPositionFrom(
      Transform transform, Vector3 from, Ease ease, float time
    ) => tweenLocalPosition(transform, from, transform.localPosition, ease, time);

    /// <summary>Between two sets of euler angles, so a turn can go past 360 degrees.</summary>
    public static Tweener<Vector3, Transform> tweenLocalRotation(
      Transform transform, Vector3 startEuler, Vector3 endEuler, Ease ease, float time
    ) => a(TweenOps.tween(TweenOps.vector3, startEuler, endEuler, false, ease, time), transform, (v, t, _) => {
      t.localRotation = Quaternion.Euler(v);
      return v;
    });

    public static Tweener<Vector3, Transform> tweenScale(
      Transform transform, Vector3 start, Vector3 end, Ease ease, float time
    ) => a(TweenOps.tween(TweenOps.vector3, start, end, false, ease, time), transform, (v, t, _) => t.localScale = v);

    /// <summary>
    /// Multiplies the scale that the transform has by a factor going from one to the given one:
    /// a change made to the scale by anyone else meanwhile is kept.
    /// </summary>
    public static Tweener<Vector3, Transform> tweenScaleRelative(
      Transform transform, Vector3 to, Ease ease, float time
    ) {
      var applied = Vector3.one;
      var baseScale = transform.localScale;
      var lastSet = baseScale;
      return a(TweenOps.tween(TweenOps.vector3, Vector3.one, to, true, ease, time), transform, (factor, t, _) => {
        var current = t.localScale;
        if (current != lastSet) baseScale = new Vector3(
          unscaled(current.x, applied.x, baseScale.x), unscaled(current.y, applied.y, baseScale.y),
          unscaled(current.z, applied.z, baseScale.z)
        );
        applied = factor;
        return lastSet = t.localScale = Vector3.Scale(baseScale, factor);
      });
    }

    static float unscaled(float scaled, float factor, float orElse) => factor != 0 ? scaled / factor : orElse;

    public static Tweener<Color, Graphic> tweenColor(
      Graphic graphic, Color start, Color end, Ease ease, float time
    ) => a(TweenOps.tween(TweenOps.color, start, end, false, ease, time), graphic, (v, g, _) => g.color = v);

    public static Tweener<float, Graphic> tweenColorAlpha(
      Graphic graphic, float start, float end, Ease ease, float time
    ) => a(TweenOps.tween(TweenOps.float_, start, end, false, ease, time), graphic, (v, g, _) => {
      g.color = g.color.withAlpha(v);
      return v;
    });

    /// <summary>Moves the transform along the path, from one fraction of its length to another.</summary>
    public static Tweener<float, Transform> tweenTransformByPath(
      Transform transform, float start, float end, Vector3Path path, Ease ease, float time
    ) => a(TweenOps.tween(TweenOps.float_, start, end, false, ease, time), transform, (v, t, _) => {
      t.position = path.evaluate(v);
      return v;
    });
  }

  public static class TweenerExts {
    public static Tweener<Vector3, Transform> tweenScale(
      this Transform transform, Vector3 start, Vector3 end, Ease ease, float time
    ) => Tweener.tweenScale(transform, start, end, ease, time);
  }
}
