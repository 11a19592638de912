using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// Tells whoever shows the start's progress when each stage starts and how long it took. A stage
  /// finished without being started is logged and not reported.
  /// </summary>
  public class StageReporting<A> {
    readonly Act<A> onStart;
    readonly Act<A, Duration> onFinish;
    readonly Dictionary<A, float> startedAt = new Dictionary<A, float>();

    public StageReporting(Act<A> onStart, Act<A, Duration> onFinish) {
      this.onStart = onStart;
      this.onFinish = onFinish;
    }

    public void start(A stage) {
      startedAt[stage] = Time.realtimeSinceStartup;
      onStart(stage);
    }

    public void finish(A stage) {
      if (!startedAt.TryGetValue(stage, out var started)) {
        Log.d.error($"{nameof(StageReporting<A>)}: stage {stage} finished, but it was not started");
        return;
      }
      startedAt.Remove(stage);
      onFinish(stage, Duration.fromSeconds(Time.realtimeSinceStartup - started));
    }

    public override string ToString() => $"{nameof(StageReporting<A>)}(running: {string.Join(", ", startedAt.Keys)})";
  }
}
