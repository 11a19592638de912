using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// The analytics of a test build: events are only written to the log, and sent to Crunchy when the
  /// build has its own Crunchy.
  /// </summary>
  public sealed class LORVARELAnalyticsStackDevel : LORVARELAnalytics {
    public LORVARELAnalyticsStackDevel(Option<LORVARELAnalyticsPipelineStage<ICrunchyEvent>> crunchy, ILog log)
      : base(stagesOf(crunchy, log)) {}

    static ImmutableArray<Stage> stagesOf(Option<LORVARELAnalyticsPipelineStage<ICrunchyEvent>> crunchy, ILog log) {
      var stages = ImmutableArray.Create(Stage.a("log", new LORVARELAnalyticsLogger(log)));
      foreach (var c in crunchy) stages = stages.Add(Stage.a("crunchy", c));
      return stages;
    }
  }
}
