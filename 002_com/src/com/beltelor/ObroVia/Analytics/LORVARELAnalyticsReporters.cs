using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public sealed class LORVARELAnalyticsGAReporter : LORVARELAnalyticsPipelineStage<IConvertableToGAEvent> {
    public readonly IGAClient client;

    public LORVARELAnalyticsGAReporter(IGAClient client) { this.client = client; }

    public void report(IConvertableToGAEvent data) {
      if (data is AE_ScreenView screenView) client.reportScreenView(screenView.screenName);
      else client.reportEvent(data.toGA());
    }
  }

  /// <summary>
  /// Flurry keeps only the first 10 parameters of an event; the rest are dropped here with a
  /// warning, so what is sent is what Flurry keeps.
  /// </summary>
  public sealed class LORVARELAnalyticsFlurryReporter : LORVARELAnalyticsPipelineStage<IFlurryEvent> {
    public readonly IFlurryAgent agent;
    public readonly ILog log;

    public LORVARELAnalyticsFlurryReporter(IFlurryAgent agent, ILog log) {
      this.agent = agent;
      this.log = log;
    }

    public void report(IFlurryEvent data) {
      var ps = data.flurryParams();
      if (ps.Count > FlurryEvent.MAX_PARAMS) {
        if (log.isWarn())
          log.warn($"Flurry event {data.eventName} has {ps.Count} parameters, sending the first {FlurryEvent.MAX_PARAMS}");
        var kept = FlurryEvent.createEmptyParams();
        foreach (var kv in ps.Take(FlurryEvent.MAX_PARAMS)) kept.Add(kv.Key, kv.Value);
        ps = kept;
      }
      agent.logEvent(data.eventName, ps);
    }
  }

  /// <summary>Writes every event to the log at debug level.</summary>
  public sealed class LORVARELAnalyticsLogger : LORVARELAnalyticsPipelineStage<object> {
    public readonly ILog log;

    public LORVARELAnalyticsLogger(ILog log) { this.log = log; }

    public void report(object data) {
      if (log.isDebug()) log.debug($"[Analytics] {data}");
    }
  }
}
