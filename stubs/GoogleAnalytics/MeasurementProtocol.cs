// Stand-in for Google Analytics' Measurement Protocol collection server: hits are accepted and
// dropped, as no server is reached from here.
using System.Collections.Generic;

namespace GoogleAnalyticsMeasurement {
  public static class MeasurementProtocol {
    public const string COLLECT_URL = "https://www.google-analytics.com/collect";

    public static void Collect(IReadOnlyDictionary<string, string> hit) {}
  }
}
