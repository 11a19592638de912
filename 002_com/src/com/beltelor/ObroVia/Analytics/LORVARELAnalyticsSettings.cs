using System;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>
  /// Keys of the analytics services. None of them is set for this game, so only the services that
  /// need no key are used.
  /// </summary>
  public sealed class LORVARELAnalyticsSettings : IEquatable<LORVARELAnalyticsSettings> {
    public static readonly LORVARELAnalyticsSettings instance =
      new LORVARELAnalyticsSettings(F.none<string>(), F.none<string>());

    public readonly Option<string> gaTrackingId, flurryApiKey;

    public LORVARELAnalyticsSettings(Option<string> gaTrackingId, Option<string> flurryApiKey) {
      this.gaTrackingId = gaTrackingId;
      this.flurryApiKey = flurryApiKey;
    }

    public bool Equals(LORVARELAnalyticsSettings other) =>
      !ReferenceEquals(other, null) && gaTrackingId.Equals(other.gaTrackingId) && flurryApiKey.Equals(other.flurryApiKey);
    public override bool Equals(object obj) => obj is LORVARELAnalyticsSettings s && Equals(s);
    public override int GetHashCode() => HashCode.Combine(gaTrackingId, flurryApiKey);
    public override string ToString() =>
      $"{nameof(LORVARELAnalyticsSettings)}(gaTrackingId: {gaTrackingId}, flurryApiKey: {flurryApiKey})";
  }

  /// <summary>Where the events for the maker's own analytics server go.</summary>
  public struct CrunchyParams : IEquatable<CrunchyParams> {
    public readonly string url;

    public CrunchyParams(string url) { this.url = url; }

    public bool Equals(CrunchyParams other) => url == other.url;
    public override bool Equals(object obj) => obj is CrunchyParams p && Equals(p);
    public override int GetHashCode() => url?.GetHashCode() ?? 0;
    public override string ToString() => $"{nameof(CrunchyParams)}({url})";
  }
}
