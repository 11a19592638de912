// Stand-in for DOTween's DOTween class: its defaults, tween creation (To, Sequence), killing by target
// or id, and the runner that advances every live tween once a frame, after LateUpdate, by the
// frame's game time (or real time for tweens set to ignore the time scale).
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
  /// <summary>Its settings go back to DOTween's defaults on PlayerLoop.reset.</summary>
  public static class DOTween {
    public static Ease defaultEaseType;
    public static float defaultEaseOvershootOrAmplitude;
    public static float defaultEasePeriod;
    public static bool defaultAutoKill;
    public static AutoPlay defaultAutoPlay;
    public static LoopType defaultLoopType;
    public static UpdateType defaultUpdateType;
    public static bool defaultTimeScaleIndependent;
    /// <summary>Scales the time of every tween, on top of Time.timeScale for those that follow it.</summary>
    public static float timeScale;

    static DOTween() {
      setDefaults();
      PlayerLoop.resetHooks += setDefaults;
    }

    static void setDefaults() {
      defaultEaseType = Ease.OutQuad;
      defaultEaseOvershootOrAmplitude = 1.70158f;
      defaultEasePeriod = 0;
      defaultAutoKill = true;
      defaultAutoPlay = AutoPlay.All;
      defaultLoopType = LoopType.Restart;
      defaultUpdateType = UpdateType.Normal;
      defaultTimeScaleIndependent = false;
      timeScale = 1;
    }

    public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
      TweenRunner.add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, FloatPlugin.instance));

    public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
      TweenRunner.add(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration, IntPlugin.instance));

    public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
      TweenRunner.add(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, Vector2Plugin.instance));

    public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
      TweenRunner.add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3Plugin.instance));

    public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
      TweenRunner.add(new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration, ColorPlugin.instance));

    public static Sequence Sequence() => TweenRunner.add(new Sequence());

    /// <summary>Kills the tweens with this target or id (completing them first if asked); returns how many.</summary>
    public static int Kill(object targetOrId, bool complete = false) {
      var matching = TweenRunner.live.Where(t => Equals(t.target, targetOrId) || Equals(t.id, targetOrId)).ToList();
      foreach (var t in matching) t.Kill(complete);
      return matching.Count;
    }

    public static int KillAll(bool complete = false) {
      var all = TweenRunner.live.ToList();
      foreach (var t in all) t.Kill(complete);
      return all.Count;
    }

    /// <summary>
    /// Only tweens that are playing count here. DOTween's IsTweening, by default, is true for any
    /// active tween with this target or id, paused or not, and it takes an alsoCheckIfIsPlaying
    /// flag to ask for this stub's behaviour.
    /// </summary>
    public static bool IsTweening(object targetOrId) =>
      TweenRunner.live.Any(t => t.isPlaying && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)));

    public static int TotalPlayingTweens() => TweenRunner.live.Count(t => t.isPlaying);

    /// <summary>Advances the tweens whose UpdateType is Manual.</summary>
    public static void ManualUpdate(float deltaTime, float unscaledDeltaTime) =>
      TweenRunner.update(t => t.updateType == UpdateType.Manual, deltaTime, unscaledDeltaTime);
  }

  static class TweenRunner {
    static readonly List<Tween> tweens = new List<Tween>();

    static TweenRunner() {
      // Every tween that is not Manual advances once a frame, after LateUpdate, by the frame's
      // delta time. DOTween instead advances Normal tweens in Update, Late tweens in LateUpdate,
      // and Fixed tweens in FixedUpdate by the fixed time step.
      PlayerLoop.afterLateUpdate += () =>
        update(t => t.updateType != UpdateType.Manual, Time.deltaTime, Time.unscaledDeltaTime);
      PlayerLoop.resetHooks += () => {
        foreach (var t in tweens) t.active = false;
        tweens.Clear();
      };
    }

    /// <summary>The tweens that are neither killed nor in a sequence.</summary>
    internal static IEnumerable<Tween> live => tweens.Where(t => t.active && !t.isSequenced);

    internal static T add<T>(T t) where T : Tween {
      var autoPlay = DOTween.defaultAutoPlay;
      t.isPlaying = autoPlay == AutoPlay.All
        || (t is Sequence ? autoPlay == AutoPlay.AutoPlaySequences : autoPlay == AutoPlay.AutoPlayTweeners);
      tweens.Add(t);
      return t;
    }

    internal static void update(System.Func<Tween, bool> which, float deltaTime, float unscaledDeltaTime) {
      foreach (var t in tweens.ToArray()) {
        if (!t.active || t.isSequenced || !which(t)) continue;
        t.update((t.isIndependentUpdate ? unscaledDeltaTime : deltaTime) * DOTween.timeScale);
      }
      tweens.RemoveAll(t => !t.active || t.isSequenced);
    }
  }
}

namespace DG.Tweening.Plugins {
  sealed class FloatPlugin : TweenPlugin<float, float, FloatOptions> {
    internal static readonly FloatPlugin instance = new FloatPlugin();
    internal override float fromGetter(TweenerCore<float, float, FloatOptions> t, float current) => current;

    internal override float evaluate(TweenerCore<float, float, FloatOptions> t, float eased) {
      var v = t.startValue + (t.endValue - t.startValue) * eased;
      return t.plugOptions.snapping ? Mathf.Round(v) : v;
    }
  }

  sealed class IntPlugin : TweenPlugin<int, int, NoOptions> {
    internal static readonly IntPlugin instance = new IntPlugin();
    internal override int fromGetter(TweenerCore<int, int, NoOptions> t, int current) => current;

    internal override int evaluate(TweenerCore<int, int, NoOptions> t, float eased) =>
      (int) System.Math.Round(t.startValue + (t.endValue - t.startValue) * eased);
  }

  sealed class Vector2Plugin : TweenPlugin<Vector2, Vector2, VectorOptions> {
    internal static readonly Vector2Plugin instance = new Vector2Plugin();
    internal override Vector2 fromGetter(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 current) => current;

    internal override Vector2 evaluate(TweenerCore<Vector2, Vector2, VectorOptions> t, float eased) =>
      Vector3Plugin.constrain(t.startValue + (t.endValue - t.startValue) * eased, t.plugOptions, () => t.getter());
  }

  /// <summary>With an axis constraint only that axis moves; the others keep whatever value they have.</summary>
  sealed class Vector3Plugin : TweenPlugin<Vector3, Vector3, VectorOptions> {
    internal static readonly Vector3Plugin instance = new Vector3Plugin();
    internal override Vector3 fromGetter(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 current) => current;

    internal override Vector3 evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float eased) =>
      constrain(t.startValue + (t.endValue - t.startValue) * eased, t.plugOptions, () => t.getter());

    internal static Vector3 constrain(Vector3 v, VectorOptions options, System.Func<Vector3> current) {
      if (options.axisConstraint != AxisConstraint.None) {
        var c = current();
        switch (options.axisConstraint) {
          case AxisConstraint.X: c.x = v.x; break;
          case AxisConstraint.Y: c.y = v.y; break;
          case AxisConstraint.Z: c.z = v.z; break;
        }
        v = c;
      }
      return options.snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
    }
  }

  /// <summary>With alphaOnly only the alpha moves; the colour keeps whatever it is.</summary>
  sealed class ColorPlugin : TweenPlugin<Color, Color, ColorOptions> {
    internal static readonly ColorPlugin instance = new ColorPlugin();
    internal override Color fromGetter(TweenerCore<Color, Color, ColorOptions> t, Color current) => current;

    internal override Color evaluate(TweenerCore<Color, Color, ColorOptions> t, float eased) {
      Color s = t.startValue, e = t.endValue;
      var a = s.a + (e.a - s.a) * eased;
      if (t.plugOptions.alphaOnly) {
        var c = t.getter();
        return new Color(c.r, c.g, c.b, a);
      }
      return new Color(s.r + (e.r - s.r) * eased, s.g + (e.g - s.g) * eased, s.b + (e.b - s.b) * eased, a);
    }
  }
}
