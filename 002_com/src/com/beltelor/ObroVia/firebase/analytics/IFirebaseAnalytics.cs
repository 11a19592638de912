/*
 * Sends events that already passed FirebaseEvent's checks to the Firebase Analytics SDK through
 * one shared instance, turning each parameter into an SDK parameter in the event's order.
 */
using System.Linq;
using Firebase.Analytics;

namespace com.beltelor.ObroVia.firebase.analytics {
  public interface IFirebaseAnalytics {
    void logEvent(FirebaseEvent data);
  }

  /// <summary>Sends validated events to the Firebase SDK.</summary>
  public sealed class FirebaseAnalyticsSDK : IFirebaseAnalytics {
    public static readonly IFirebaseAnalytics instance = new FirebaseAnalyticsSDK();
    FirebaseAnalyticsSDK() {}

    /// <summary>
    /// Each value's string, long or double case picks the matching Parameter constructor.
    /// </summary>
    public void logEvent(FirebaseEvent data) =>
      FirebaseAnalytics.LogEvent(
        data.name,
        data.parameters.Select(kv => kv.Value.fold(
          s => new Parameter(kv.Key, s), l => new Parameter(kv.Key, l), d => new Parameter(kv.Key, d)
        )).ToArray()
      );
  }
}
