/*
 * Times nested named scopes. Opening a scope pushes the stopwatch ticks and Unity frame count onto
 * a stack. Closing pops the newest and logs its milliseconds and frames under a path of the scopes
 * still open. frameScope pairs an open with a close on dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>Measures how long named steps take, in time and in frames.</summary>
  public interface ITiming {
    void openScope(string name);
    /// <summary>Closes the scope opened last.</summary>
    void closeScope();
  }

  public static class ITimingExts {
    /// <summary>A scope that closes when disposed: <c>using (timing.frameScope("step")) {...}</c>.</summary>
    public static IDisposable frameScope(this ITiming timing, string name) {
      timing.openScope(name);
      return new ScopeCloser(timing);
    }

    sealed class ScopeCloser : IDisposable {
      ITiming timing;
      public ScopeCloser(ITiming timing) { this.timing = timing; }

      public void Dispose() {
        timing?.closeScope();
        // Dropping the reference makes a second Dispose do nothing, so one scope is not closed
        // twice.
        timing = null;
      }
    }
  }

  /// <summary>Logs each scope's time and frame count when it closes.</summary>
  public sealed class Timing : ITiming {
    readonly ILog log;
    readonly Log.Level level;
    readonly Stack<(string name, long startTicks, int startFrame)> scopes = new Stack<(string, long, int)>();
    readonly Stopwatch stopwatch = Stopwatch.StartNew();

    public Timing(ILog log, Log.Level level) {
      this.log = log;
      this.level = level;
    }

    public void openScope(string name) => scopes.Push((name, stopwatch.ElapsedTicks, Time.frameCount));

    public void closeScope() {
      if (scopes.Count == 0) {
        log.warn($"{nameof(Timing)}: closing a scope, but none is open");
        return;
      }
      var (name, startTicks, startFrame) = scopes.Pop();
      // The scope is popped even when nothing is logged, so the stack stays in step with openScope
      // calls.
      if (!log.willLog(level)) return;
      var millis = (stopwatch.ElapsedTicks - startTicks) * 1000.0 / Stopwatch.Frequency;
      // A Stack enumerates newest first, so Reverse puts the outermost first: with a and b open,
      // closing c logs a/b/c.
      var path = string.Join("/", scopes.Reverse().Select(s => s.name));
      log.log(level, $"[{nameof(Timing)}] {(path.Length > 0 ? path + "/" : "")}{name}: {millis:0.##}ms, {Time.frameCount - startFrame} frames");
    }
  }
}
