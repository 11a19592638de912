// Stand-in for DOTween's TweenSettingsExtensions (settings, callbacks, building sequences) and
// TweenExtensions (controlling a tween: play, pause, restart, rewind, complete, kill, go to).
// Controls on a tween inside a sequence do nothing: the sequence drives it.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening {
  public static class TweenSettingsExtensions {
    public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween {
      t.autoKill = autoKillOnCompletion;
      return t;
    }

    public static T SetId<T>(this T t, object objectId) where T : Tween {
      t.id = objectId;
      return t;
    }

    public static T SetTarget<T>(this T t, object target) where T : Tween {
      t.target = target;
      return t;
    }

    /// <summary>-1 loops forever.</summary>
    public static T SetLoops<T>(this T t, int loops) where T : Tween {
      t.loops = loops == 0 ? 1 : loops;
      return t;
    }

    public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
      t.loopType = loopType;
      return t.SetLoops(loops);
    }

    public static T SetEase<T>(this T t, Ease ease) where T : Tween {
      t.easeType = ease;
      return t;
    }

    public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween {
      t.easeType = ease;
      t.easeOvershootOrAmplitude = overshoot;
      return t;
    }

    public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween {
      t.easeType = ease;
      t.easeOvershootOrAmplitude = amplitude;
      t.easePeriod = period;
      return t;
    }

    public static T SetDelay<T>(this T t, float delay) where T : Tween {
      t.delay = delay;
      t.delayComplete = t.elapsedDelay >= delay;
      return t;
    }

    /// <summary>True: the tween runs on real time, so Time.timeScale doesn't slow or stop it.</summary>
    public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween {
      t.isIndependentUpdate = isIndependentUpdate;
      return t;
    }

    public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween {
      t.updateType = updateType;
      t.isIndependentUpdate = isIndependentUpdate;
      return t;
    }







    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
      t.onComplete = action;
      return t;
    }

    public static T OnKill<T>(this T t, TweenCallback action) where T : Tween {
      t.onKill = action;
      return t;
    }

    /// <summary>Sets the target to the end value at once and tweens it back to the value it had.</summary>
    public static TweenerCore<T1, T2, TPlugOptions> From<T1, T2, TPlugOptions>(
      this TweenerCore<T1, T2, TPlugOptions> t, bool isRelative = false
    ) where TPlugOptions : struct, IPlugOptions {
      t.makeFrom();
      return t;
    }

    public static Sequence Append(this Sequence s, Tween t) {
      s.append(t);
      return s;
    }

    /// <summary>Starts with the tween added last.</summary>
    public static Sequence Join(this Sequence s, Tween t) {
      s.join(t);
      return s;
    }

    public static Sequence Insert(this Sequence s, float atPosition, Tween t) {
      s.insert(atPosition, t);
      return s;
    }

    public static Sequence AppendInterval(this Sequence s, float interval) {
      s.appendInterval(interval);
      return s;
    }

    public static Sequence AppendCallback(this Sequence s, TweenCallback callback) {
      s.insertCallback(s.duration, callback);
      return s;
    }

    public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) {
      s.insertCallback(atPosition, callback);
      return s;
    }
  }

  public static class TweenExtensions {
    static bool controllable(Tween t) => t != null && t.active && !t.isSequenced;

    /// <summary>Plays a paused tween on from where it is; a completed tween stays completed.</summary>
    public static T Play<T>(this T t) where T : Tween {
      if (!controllable(t) || t.isPlaying) return t;
      if (t.isBackwards ? t.fullPosition <= 0 : t.isComplete) return t;
      t.isPlaying = true;
      return t;
    }

    public static T Pause<T>(this T t) where T : Tween {
      if (!controllable(t) || !t.isPlaying) return t;
      t.isPlaying = false;
      return t;
    }

    public static void TogglePause(this Tween t) {
      if (t.isPlaying) t.Pause();
      else t.Play();
    }

    public static void PlayForward(this Tween t) {
      if (!controllable(t)) return;
      t.isBackwards = false;
      t.Play();
    }

    public static void PlayBackwards(this Tween t) {
      if (!controllable(t)) return;
      t.isBackwards = true;
      t.Play();
    }

    /// <summary>Back to the start (with the delay, unless told otherwise) and playing.</summary>
    public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1) {
      if (!controllable(t)) return;
      if (changeDelayTo >= 0) t.delay = changeDelayTo;
      t.isBackwards = false;
      t.elapsedDelay = includeDelay ? 0 : t.delay;
      t.delayComplete = t.elapsedDelay >= t.delay;
      if (t.startupDone) t.goTo(0);
      if (!t.active) return;
      t.isPlaying = true;
    }

    /// <summary>Back to the start, paused.</summary>
    public static void Rewind(this Tween t, bool includeDelay = true) {
      if (!controllable(t)) return;
      t.isPlaying = false;
      t.isBackwards = false;
      t.elapsedDelay = includeDelay ? 0 : t.delay;
      t.delayComplete = t.elapsedDelay >= t.delay;
      if (!t.startupDone) return;
      t.goTo(0);
    }

    /// <summary>Jumps to the end, firing OnComplete; a tween that loops forever has no end and stays.</summary>
    public static void Complete(this Tween t) {
      if (!controllable(t) || t.loops < 0) return;
      t.delayComplete = true;
      t.goTo(t.fullDuration);
    }

    /// <summary>Goes to this time (after the delay, over all loops) and then plays or pauses.</summary>
    public static void Goto(this Tween t, float to, bool andPlay = false) {
      if (!controllable(t)) return;
      t.delayComplete = true;
      t.goTo(to);
      if (!t.active) return;
      t.isPlaying = andPlay && !t.isComplete;
    }

    public static void Kill(this Tween t, bool complete = false) {
      if (!controllable(t)) return;
      if (complete) t.Complete();
      t.kill();
    }

    /// <summary>For a coroutine: waits until the tween completes or is killed.</summary>
    public static YieldInstruction WaitForCompletion(this Tween t) => t.waitForCompletion();

    public static bool IsActive(this Tween t) => t != null && t.active;
    public static bool IsPlaying(this Tween t) => t.active && t.isPlaying;
    public static bool IsComplete(this Tween t) => t.isComplete;
    public static bool IsBackwards(this Tween t) => t.isBackwards;
    public static int CompletedLoops(this Tween t) => t.completedLoops;
    public static int Loops(this Tween t) => t.loops;
    public static float Delay(this Tween t) => t.delay;
    public static float Duration(this Tween t, bool includeLoops = true) => includeLoops ? t.fullDuration : t.duration;
    public static float Elapsed(this Tween t, bool includeLoops = true) => includeLoops ? t.fullPosition : t.locate(t.fullPosition).position;

    public static float ElapsedPercentage(this Tween t, bool includeLoops = true) {
      var total = t.Duration(includeLoops);
      return total > 0 && !float.IsInfinity(total) ? t.Elapsed(includeLoops) / total : 0;
    }
  }
}
