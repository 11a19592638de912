/*
 * Wraps an optional tracking id in an immutable object whose ToString prints the Option as it
 * stands.
 */
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  public sealed class AnalyticsData {
    public readonly Option<string> trackingId;

    public AnalyticsData(Option<string> trackingId) {
      this.trackingId = trackingId;
    }

    public override string ToString() => $"{nameof(AnalyticsData)}({nameof(trackingId)}: {trackingId})";
  }
}
