using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Tween.fun_tween {
  /// <summary>Which time a tween manager runs on: game time (follows Time.timeScale) or unscaled time.</summary>
  public enum TweenTime : byte { OnUpdate, OnUpdateUnscaled }

  /// <summary>
  /// Plays a timeline over the frames: forwards or backwards, as many times as its loop says,
  /// telling onEnd when a play is done. Disposing it stops it.
  /// </summary>
  public sealed class TweenManager : System.IDisposable {
    public struct Loop {
      public enum Mode : byte {
        /// <summary>Every time starts over from the same end.</summary>
        Normal,
        /// <summary>Every other time goes back the way it came.</summary>
        YoYo
      }

      /// <summary>Times beyond the first; unused when forever.</summary>
      readonly uint repeats;
      public readonly bool isForever;
      public readonly Mode mode;

      Loop(uint repeats, bool isForever, Mode mode) {
        this.repeats = repeats;
        this.isForever = isForever;
        this.mode = mode;
      }

      /// <summary>How many times the timeline plays; uint.MaxValue when forever.</summary>
      public uint times => isForever ? uint.MaxValue : repeats + 1;

      public static Loop single => new Loop(0, false, Mode.Normal);
      /// <summary>There and back once.</summary>
      public static Loop singleYoYo => new Loop(1, false, Mode.YoYo);
      public static Loop forever() => new Loop(0, true, Mode.Normal);

      public override string ToString() => $"{nameof(Loop)}({(isForever ? "forever" : times.ToString())}, {mode})";
    }

    public readonly TweenTimelineElement timeline;
    public readonly TweenTime time;
    public readonly Loop looping;
    /// <summary>The code that made this manager.</summary>
    public readonly string context;
    /// <summary>How much faster than its time the timeline plays.</summary>
    public float timescale { get; set; } = 1;

    readonly Subject<TweenCallback.Event> _onEnd = new Subject<TweenCallback.Event>();
    /// <summary>A play has gone through all its times; the event tells which way it went last.</summary>
    public IObservable<TweenCallback.Event> onEnd => _onEnd;

    float position;
    bool forwards = true, isPlaying;
    /// <summary>The next move comes from outside the timeline, so the callbacks where it starts fire.</summary>
    bool enteringFromOutside = true;
    uint timesPlayed;

    public TweenManager(TweenTimelineElement timeline, TweenTime time, Loop looping, string context) {
      this.timeline = timeline;
      this.time = time;
      this.looping = looping;
      this.context = context;
    }

    /// <summary>
    /// Plays towards the end (forwards) or towards the start. It carries on from where it stands,
    /// unless it already stands where that play would end: then it starts over from the other end.
    /// forward is another name for forwards. reverse turns it back to where the play starts
    /// first, so that it plays in full.
    /// </summary>
    public TweenManager play(bool forwards = true, bool? forward = null, bool reverse = false) {
      var goingForwards = forward ?? forwards;
      if (isPlaying && this.forwards == goingForwards && !reverse) return this;
      var duration = timeline.duration;
      var start = goingForwards ? 0 : duration;
      var atEnd = goingForwards ? position >= duration : position <= 0;
      this.forwards = goingForwards;
      timesPlayed = 0;
      if (reverse || atEnd) {
        if (!enteringFromOutside) timeline.setRelativeTimePassed(position, start, cycleCallback: false);
        position = start;
      }
      if (position == start || enteringFromOutside) {
        enteringFromOutside = true;
        moveTo(position);
      }
      isPlaying = true;
      TweenManagerRunner.instance.add(this);
      return this;
    }

    /// <summary>Pauses where it stands; onEnd is not told.</summary>
    public TweenManager stop() {
      isPlaying = false;
      TweenManagerRunner.removeIfRunning(this);
      return this;
    }

    /// <summary>
    /// Stops and shows the timeline's start. With useAfterPlayAction the play counts as ended and
    /// onEnd is told, as when it ends by itself.
    /// </summary>
    public TweenManager rewind(bool useAfterPlayAction = true) {
      var wasPlaying = isPlaying;
      stop();
      if (!enteringFromOutside) timeline.setRelativeTimePassed(position, 0, cycleCallback: false);
      position = 0;
      enteringFromOutside = true;
      if (useAfterPlayAction && wasPlaying) _onEnd.push(new TweenCallback.Event(forwards));
      return this;
    }

    public void Dispose() => stop();

    internal void update(float deltaTime) {
      if (!isPlaying) return;
      var delta = deltaTime * timescale;
      var duration = timeline.duration;
      while (true) {
        var target = forwards ? position + delta : position - delta;
        var reachedEnd = forwards ? target >= duration : target <= 0;
        if (!reachedEnd) {
          moveTo(target);
          return;
        }
        var rest = forwards ? target - duration : -target;
        moveTo(forwards ? duration : 0);
        timesPlayed++;
        if (!looping.isForever && timesPlayed >= looping.times) {
          stop();
          _onEnd.push(new TweenCallback.Event(forwards));
          return;
        }
        if (looping.mode == Loop.Mode.YoYo) forwards = !forwards;
        else {
          var start = forwards ? 0 : duration;
          timeline.setRelativeTimePassed(position, start, cycleCallback: false);
          position = start;
          enteringFromOutside = true;
        }
        if (duration <= 0 || !isPlaying) return;
        delta = rest;
      }
    }

    void moveTo(float target) {
      var from = enteringFromOutside ? (forwards ? float.NegativeInfinity : float.PositiveInfinity) : position;
      enteringFromOutside = false;
      position = target;
      timeline.setRelativeTimePassed(from, target);
    }

    public override string ToString() =>
      $"{nameof(TweenManager)}({nameof(context)}: {context}, {looping}, {time}, at {position} of {timeline.duration}s)";
  }

  public static class TweenManagerExts {
    public static TweenManager managed(
      this TweenTimelineElement timeline, TweenManager.Loop looping = default, TweenTime time = TweenTime.OnUpdate,
      [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "",
      [CallerLineNumber] int callerLineNumber = 0
    ) => new TweenManager(timeline, time, looping, $"{callerMemberName} @ {callerFilePath}:{callerLineNumber}");

    public static TweenManager managed(
      this TweenTimelineElement timeline, TweenTime time,
      [CallerMemberName] string callerMemberName = "", [CallerFilePath] string callerFilePath = "",
      [CallerLineNumber] int callerLineNumber = 0
    ) => timeline.managed(TweenManager.Loop.single, time, callerMemberName, callerFilePath, callerLineNumber);
  }

  /// <summary>Moves the playing tween managers on every frame, each by its own time.</summary>
  sealed class TweenManagerRunner : MonoBehaviour {
    static TweenManagerRunner _instance;

    internal static TweenManagerRunner instance {
      get {
        if (!_instance) {
          var go = new GameObject("Tween managers");
          DontDestroyOnLoad(go);
          _instance = go.AddComponent<TweenManagerRunner>();
        }
        return _instance;
      }
    }

    internal static void removeIfRunning(TweenManager manager) {
      if (_instance) _instance.managers.Remove(manager);
    }

    readonly List<TweenManager> managers = new List<TweenManager>();

    internal void add(TweenManager manager) {
      if (!managers.Contains(manager)) managers.Add(manager);
    }

    void Update() {
      foreach (var manager in managers.ToArray()) {
        try {
          manager.update(manager.time == TweenTime.OnUpdateUnscaled ? Time.unscaledDeltaTime : Time.deltaTime);
        }
        catch (System.Exception e) {
          manager.stop();
          Log.d.error($"Stopped {manager} after an error", e);
        }
      }
    }
  }
}
