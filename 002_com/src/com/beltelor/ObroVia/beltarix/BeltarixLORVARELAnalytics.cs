using com.beltelor.ObroVia.Analytics;

namespace com.beltelor.ObroVia.beltarix {
  /// <summary>
  /// The analytics that the beltarix partner's wrappers are given: each event goes to the same
  /// stages as the wrapped analytics.
  /// </summary>
  public sealed class BeltarixLORVARELAnalytics : LORVARELAnalytics {
    public readonly LORVARELAnalytics wrapped;

    public BeltarixLORVARELAnalytics(LORVARELAnalytics wrapped) : base(wrapped.stages) { this.wrapped = wrapped; }

    public override void report(object data) => wrapped.report(data);
  }
}
