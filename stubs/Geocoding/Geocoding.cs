// Stand-in for the geocoding services that tell in which country the player is: the device's own
// lookup and the maker's IP geocoding server. Neither answers here, so the game goes on with the
// location unknown.
using System;

namespace Geocoding {
  public static class DeviceGeocoder {
    /// <summary>Asks the device for its country (ISO 3166-1 alpha-2); the answer never comes.</summary>
    public static void RequestCountryCode(Action<string> onAnswer) {}
  }

  public static class IPGeocodingServer {
    public const string URL = "https://geo.beltelor.com/country";

    /// <summary>Asks the server for the country of the player's IP address; the answer never comes.</summary>
    public static void RequestCountryCode(string url, Action<string> onAnswer) {}
  }
}
