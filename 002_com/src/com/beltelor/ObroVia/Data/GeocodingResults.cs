using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using Geocoding;

namespace com.beltelor.ObroVia.Data {
  /// <summary>Where the player is, as the device itself tells it.</summary>
  public sealed class DeviceGeocodingResult : IEquatable<DeviceGeocodingResult> {
    public readonly GeocodingResult result;

    public DeviceGeocodingResult(GeocodingResult result) { this.result = result; }

    /// <summary>
    /// Completes with the device's country when the device tells it; a blank answer gives None.
    /// It may never complete, so callers wait for it with a timeout.
    /// </summary>
    public static Future<Option<DeviceGeocodingResult>> fetch() => Future<Option<DeviceGeocodingResult>>.async(p =>
      DeviceGeocoder.RequestCountryCode(code => ASync.OnMainThread(() =>
        p.tryComplete(GeocodingResults.parseCountryCode(code).map(r => new DeviceGeocodingResult(r)))
      ))
    );

    public bool Equals(DeviceGeocodingResult other) => !ReferenceEquals(other, null) && result.Equals(other.result);
    public override bool Equals(object obj) => obj is DeviceGeocodingResult r && Equals(r);
    public override int GetHashCode() => result.GetHashCode();
    public override string ToString() => $"{nameof(DeviceGeocodingResult)}({result})";
  }

  /// <summary>Where the player is, as the maker's server tells it from the player's IP address.</summary>
  public sealed class ServerIPGeocodingResult : IEquatable<ServerIPGeocodingResult> {
    public readonly GeocodingResult result;

    public ServerIPGeocodingResult(GeocodingResult result) { this.result = result; }

    /// <summary>Completes when the server answers with a country; it may never complete.</summary>
    public static Future<ServerIPGeocodingResult> fetch() => Future<ServerIPGeocodingResult>.async(p =>
      IPGeocodingServer.RequestCountryCode(IPGeocodingServer.URL, code => ASync.OnMainThread(() => {
        foreach (var r in GeocodingResults.parseCountryCode(code)) p.tryComplete(new ServerIPGeocodingResult(r));
      }))
    );

    public bool Equals(ServerIPGeocodingResult other) => !ReferenceEquals(other, null) && result.Equals(other.result);
    public override bool Equals(object obj) => obj is ServerIPGeocodingResult r && Equals(r);
    public override int GetHashCode() => result.GetHashCode();
    public override string ToString() => $"{nameof(ServerIPGeocodingResult)}({result})";
  }

  static class GeocodingResults {
    /// <summary>Some for a two letter country code, in either case; anything else is logged and gives None.</summary>
    public static Option<GeocodingResult> parseCountryCode(string code) {
      var trimmed = code?.Trim() ?? "";
      if (trimmed.Length == 2 && char.IsLetter(trimmed[0]) && char.IsLetter(trimmed[1]))
        return new GeocodingResult(trimmed).some();
      Log.d.warn($"Geocoding: '{code}' is not a country code");
      return F.none<GeocodingResult>();
    }
  }
}
