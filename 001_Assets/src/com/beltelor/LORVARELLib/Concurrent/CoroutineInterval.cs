using System;
using System.Collections;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.LORVARELLib.Concurrent {
  /// <summary>Which clock a timed thing goes by.</summary>
  public sealed class TimeContext {
    public readonly TimeScale timeScale;

    TimeContext(TimeScale timeScale) { this.timeScale = timeScale; }

    public float passedSeconds => timeScale.now();

    /// <summary>
    /// Real time that stands still while a full screen ad is showing: the game is paused then, and
    /// unscaled time does not move while it is.
    /// </summary>
    public static readonly TimeContext realTimeButPauseWhenAdIsShowing = new TimeContext(TimeScale.Unscaled);
  }

  /// <summary>
  /// How far a span of time, started when this is made, has gone, read once a frame in a
  /// coroutine: <c>foreach (var p in interval) { use(p.value); yield return null; }</c>. It ends
  /// once the time is up, so the last value read may stop short of 1.
  /// </summary>
  public sealed class CoroutineInterval : IEnumerable<Percentage> {
    readonly Fn<float> now;
    readonly float startTime, durationSeconds;

    CoroutineInterval(Duration duration, Fn<float> now) {
      this.now = now;
      startTime = now();
      durationSeconds = duration.seconds;
    }

    public CoroutineInterval(Duration duration, TimeScale timeScale = TimeScale.Unity) : this(duration, () => timeScale.now()) {}
    public CoroutineInterval(Duration duration, TimeContext timeContext) : this(duration, () => timeContext.passedSeconds) {}

    public IEnumerator<Percentage> GetEnumerator() {
      while (true) {
        var passed = now() - startTime;
        if (passed >= durationSeconds) yield break;
        yield return new Percentage(passed / durationSeconds);
      }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }
}
