using System;

namespace com.beltelor.ObroVia.Data {
  /// <summary>Where the player is, as a geocoding service found it.</summary>
  public sealed class GeocodingResult : IEquatable<GeocodingResult> {
    /// <summary>ISO 3166-1 alpha-2 code, upper case, like "LT".</summary>
    public readonly string countryCode;

    public GeocodingResult(string countryCode) { this.countryCode = countryCode.ToUpperInvariant(); }

    public bool Equals(GeocodingResult other) => !ReferenceEquals(other, null) && countryCode == other.countryCode;
    public override bool Equals(object obj) => obj is GeocodingResult g && Equals(g);
    public override int GetHashCode() => countryCode.GetHashCode();
    public override string ToString() => $"{nameof(GeocodingResult)}({countryCode})";
  }
}
