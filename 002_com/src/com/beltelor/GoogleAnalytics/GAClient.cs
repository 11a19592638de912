/*
 * Turns analytics events and screen views into Measurement Protocol hits. Each hit starts from the
 * same base fields for this client, adds its own keys, and is handed to
 * MeasurementProtocol.Collect.
 */
using System.Collections.Generic;
using GoogleAnalyticsMeasurement;

namespace com.beltelor.GoogleAnalytics {
  public interface IGAClient {
    void reportEvent(GAEvent data);
    void reportScreenView(string screenName);
  }

  /// <summary>
  /// Builds Measurement Protocol hits for one tracking id and one client id and hands them to the
  /// collection server.
  /// </summary>
  public sealed class GAClient : IGAClient {
    public readonly string trackingId, clientId, appName, appVersion;

    public GAClient(string trackingId, string clientId, string appName, string appVersion) {
      this.trackingId = trackingId;
      this.clientId = clientId;
      this.appName = appName;
      this.appVersion = appVersion;
    }

    /// <summary>
    /// These are the base fields of every hit: protocol version, tracking id, client id, hit type,
    /// app name and app version. A new dictionary is made on each call, so each hit can add its own
    /// keys without touching another.
    /// </summary>
    Dictionary<string, string> hit(string type) => new Dictionary<string, string> {
      {"v", "1"}, {"tid", trackingId}, {"cid", clientId}, {"t", type}, {"an", appName}, {"av", appVersion}
    };

    /// <summary>
    /// Each optional part that is absent leaves its key out. For example, an event with a category
    /// and a label gives ec and el, but no ea or ev.
    /// </summary>
    public IReadOnlyDictionary<string, string> eventHit(GAEvent data) {
      var h = hit("event");
      h["ec"] = data.category;
      foreach (var action in data.action) h["ea"] = action;
      foreach (var label in data.label) h["el"] = label;
      foreach (var value in data.value) h["ev"] = value.ToString();
      return h;
    }

    public IReadOnlyDictionary<string, string> screenViewHit(string screenName) {
      var h = hit("screenview");
      h["cd"] = screenName;
      return h;
    }

    public void reportEvent(GAEvent data) => MeasurementProtocol.Collect(eventHit(data));
    public void reportScreenView(string screenName) => MeasurementProtocol.Collect(screenViewHit(screenName));

    public override string ToString() => $"{nameof(GAClient)}({trackingId}, {clientId})";
  }
}
