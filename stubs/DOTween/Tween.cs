// Stand-in for DOTween's tweens: Tween (the timing: delay, loops, ease, play state and callbacks),
// Tweener/TweenerCore (a value read with a getter and written with a setter) and Sequence (tweens,
// intervals and callbacks on one timeline). DOTween.cs runs them on the player loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
  public abstract class Tween {
    public float timeScale = 1;
    public object id;
    public object target;
    public bool isBackwards { get; internal set; }

    internal TweenCallback onComplete, onKill;
    internal float duration, delay;
    internal int loops = 1;
    internal LoopType loopType = DOTween.defaultLoopType;
    internal Ease easeType = DOTween.defaultEaseType;
    internal float easeOvershootOrAmplitude = DOTween.defaultEaseOvershootOrAmplitude, easePeriod = DOTween.defaultEasePeriod;
    internal bool autoKill = DOTween.defaultAutoKill;
    internal UpdateType updateType = DOTween.defaultUpdateType;
    internal bool isIndependentUpdate = DOTween.defaultTimeScaleIndependent;

    internal bool active = true, isPlaying, isComplete, startupDone, delayComplete, isSequenced;
    internal float elapsedDelay;
    /// <summary>Seconds played after the delay, over all loops so far.</summary>
    internal float fullPosition;
    internal int completedLoops;
    AsyncOperation completion;

    internal float fullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

    /// <summary>Captures the start values; false when there is nothing left to tween.</summary>
    internal abstract bool startup();

    /// <summary>Shows the tween as it is at toFull, having been at fromFull.</summary>
    internal abstract void apply(float fromFull, float toFull);

    /// <summary>The loop that a position falls in, and the position within it; the end is the end of the last loop.</summary>
    internal (int loop, float position) locate(float full) {
      if (loops >= 0 && full >= fullDuration) return (Math.Max(loops - 1, 0), duration);
      if (duration <= 0) return (0, 0);
      var loop = (int) Math.Floor(full / duration);
      return (loop, full - loop * duration);
    }

    /// <summary>The fraction of a loop's time to ease from: Yoyo runs every other loop backwards.</summary>
    internal float loopFraction(int loop, float position) {
      var t = duration > 0 ? Mathf.Clamp01(position / duration) : 1;
      return loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t;
    }

    internal float eased(float t) => EaseManager.evaluate(easeType, t, easeOvershootOrAmplitude, easePeriod);

    internal void update(float deltaTime) {
      if (!active || !isPlaying) return;
      deltaTime *= timeScale;
      if (!delayComplete) {
        elapsedDelay += deltaTime;
        if (elapsedDelay < delay) return;
        deltaTime = elapsedDelay - delay;
        elapsedDelay = delay;
        delayComplete = true;
      }
      goTo(isBackwards ? fullPosition - deltaTime : fullPosition + deltaTime);
    }

    /// <summary>Moves to this position (after the delay, over all loops), with the callbacks that passing it fires.</summary>
    internal void goTo(float to) {
      if (!active) return;
      if (target is UnityEngine.Object o && !o) {
        kill();
        return;
      }
      if (!startupDone) {
        if (!startup()) {
          kill();
          return;
        }
        startupDone = true;
      }
      var total = fullDuration;
      to = Mathf.Clamp(to, 0, total);
      var from = fullPosition;
      fullPosition = to;
      var complete = to >= total;
      completedLoops = complete ? loops : duration > 0 ? (int) Math.Floor(to / duration) : 0;
      apply(from, to);
      if (!active) return;
      if (!complete) isComplete = false;
      else if (!isComplete) {
        isComplete = true;
        isPlaying = false;
        call(onComplete);
        finishWaiting();
        if (autoKill && !isSequenced) kill();
        return;
      }
      if (to <= 0 && from > 0 && isBackwards) {
        isPlaying = false;
      }
    }

    internal virtual void kill() {
      if (!active) return;
      active = false;
      isPlaying = false;
      call(onKill);
      finishWaiting();
    }

    internal AsyncOperation waitForCompletion() {
      completion ??= new AsyncOperation();
      if (!active || isComplete) completion.complete();
      return completion;
    }

    void finishWaiting() => completion?.complete();

    /// <summary>A callback that throws is logged, and the tween goes on.</summary>
    internal static void call(TweenCallback callback) {
      if (callback == null) return;
      try { callback(); }
      catch (Exception e) { Debug.LogException(e); }
    }
  }

  public abstract class Tweener : Tween {
    internal Tweener() {}
  }

  /// <summary>Turns the getter's values into start and end values and back into values to set.</summary>
  internal abstract class TweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct, IPlugOptions {
    internal abstract T2 fromGetter(TweenerCore<T1, T2, TPlugOptions> t, T1 current);
    internal abstract T1 evaluate(TweenerCore<T1, T2, TPlugOptions> t, float eased);
  }
}

namespace DG.Tweening.Core {
  public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions {
    public T2 startValue, endValue;
    public TPlugOptions plugOptions;
    public DOGetter<T1> getter;
    public DOSetter<T1> setter;
    internal readonly TweenPlugin<T1, T2, TPlugOptions> plugin;
    /// <summary>Start and end were set by From: startup keeps them.</summary>
    bool valuesSet;

    internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, TweenPlugin<T1, T2, TPlugOptions> plugin) {
      this.getter = getter;
      this.setter = setter;
      this.endValue = endValue;
      this.duration = duration;
      this.plugin = plugin;
    }

    internal override bool startup() {
      if (!valuesSet) startValue = plugin.fromGetter(this, getter());
      return true;
    }

    /// <summary>Sets the value to the given one now and tweens back to the value it had.</summary>
    internal void makeFrom() {
      if (!active || startupDone) return;
      var current = plugin.fromGetter(this, getter());
      startValue = endValue;
      endValue = current;
      valuesSet = true;
      setter(plugin.evaluate(this, 0));
    }

    internal override void apply(float fromFull, float toFull) {
      var (loop, position) = locate(toFull);
      var e = eased(loopFraction(loop, position));
      if (loopType == LoopType.Incremental) e += loop;
      setter(plugin.evaluate(this, e));
    }
  }
}

namespace DG.Tweening {
  /// <summary>
  /// Tweens, intervals and callbacks on one timeline. A tween put in a sequence is driven by it alone:
  /// it starts (taking its start values) when the sequence reaches it, and an infinite loop in it
  /// counts as one loop. Sequences ease linearly unless told otherwise.
  /// </summary>
  public sealed class Sequence : Tween {
    sealed class Item {
      public float at;
      public Tween tween;
      public TweenCallback callback;
      public bool done;
      public float length => tween == null ? 0 : tween.delay + tween.fullDuration;
    }

    readonly List<Item> items = new List<Item>();
    float lastTweenInsertTime;

    internal Sequence() {
      easeType = Ease.Linear;
    }

    internal void insert(float at, Tween t) {
      if (t == null || !t.active || t.isSequenced || t == this) {
        Debug.LogWarning("DOTween: a tween that is killed, already in a sequence or the sequence itself can't be added to a sequence");
        return;
      }
      t.isSequenced = true;
      t.isPlaying = false;
      if (t.loops < 0) t.loops = 1;
      var item = new Item { at = at, tween = t };
      items.Add(item);
      lastTweenInsertTime = at;
      duration = Math.Max(duration, at + item.length);
    }

    internal void append(Tween t) => insert(duration, t);
    internal void join(Tween t) => insert(lastTweenInsertTime, t);
    internal void appendInterval(float interval) => duration += interval;
    internal void insertCallback(float at, TweenCallback callback) {
      items.Add(new Item { at = at, callback = callback });
      duration = Math.Max(duration, at);
    }

    internal override bool startup() => true;

    internal override void apply(float fromFull, float toFull) {
      var (fromLoop, fromPosition) = locate(fromFull);
      var (toLoop, toPosition) = locate(toFull);
      if (toFull < fromFull && toLoop != fromLoop) {
        rewindAll();
        fromLoop = toLoop;
        fromPosition = 0;
      }
      for (var loop = fromLoop; loop < toLoop && active; loop++) {
        stepInLoop(loop, fromPosition, duration);
        if (loopType == LoopType.Restart) rewindAll();
        else foreach (var item in items) item.done = false;
        fromPosition = 0;
      }
      if (active) stepInLoop(toLoop, fromPosition, toPosition);
    }

    void stepInLoop(int loop, float from, float to) {
      float timeline(float p) => eased(loopFraction(loop, p)) * duration;
      step(timeline(from), timeline(to));
    }

    /// <summary>Runs the timeline from one time to another: the tweens in between move, the callbacks passed going forwards fire.</summary>
    void step(float from, float to) {
      if (to >= from) {
        foreach (var item in items.ToArray()) {
          if (!active) return;
          if (item.done || item.at > to) continue;
          if (item.callback != null) {
            item.done = true;
            call(item.callback);
            continue;
          }
          var local = Math.Min(to - item.at, item.length);
          moveNested(item.tween, local);
          if (local >= item.length) item.done = true;
        }
      }
      else {
        for (var i = items.Count - 1; i >= 0 && active; i--) {
          var item = items[i];
          if (item.callback != null) {
            if (item.at >= to) item.done = false;
            continue;
          }
          if (to >= item.at + item.length) continue;
          item.done = false;
          if (from > item.at) moveNested(item.tween, Math.Max(to - item.at, 0));
        }
      }
    }

    static void moveNested(Tween t, float local) {
      if (!t.active) return;
      if (local < t.delay && !t.startupDone) return;
      t.goTo(Math.Max(local - t.delay, 0));
    }

    /// <summary>Back to the start: the tweens that have started show their start values, last first.</summary>
    void rewindAll() {
      for (var i = items.Count - 1; i >= 0; i--) {
        var item = items[i];
        item.done = false;
        if (item.tween != null && item.tween.startupDone) item.tween.goTo(0);
      }
    }

    internal override void kill() {
      if (!active) return;
      base.kill();
      foreach (var item in items) item.tween?.kill();
    }
  }
}

namespace DG.Tweening.Plugins.Options {
  public interface IPlugOptions {}

  public struct NoOptions : IPlugOptions {}

  public struct FloatOptions : IPlugOptions {
    public bool snapping;
  }

  public struct VectorOptions : IPlugOptions {
    public AxisConstraint axisConstraint;
    public bool snapping;
  }

  public struct ColorOptions : IPlugOptions {
    public bool alphaOnly;
  }

  /// <summary>The target's rotation is left as it is: orientType and the look-at settings are kept, not applied.</summary>
  public struct PathOptions : IPlugOptions {
    public PathMode mode;
    public OrientType orientType;
    public bool isClosedPath;
    public float lookAhead;
    public Vector3 lookAtPosition;
    public Transform lookAtTransform;
    public bool useLocalPosition;
  }
}
