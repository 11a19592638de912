/*
 * Records an rv_watched_for_world event for a named world. It reports that world name to Google
 * Analytics, Flurry and Firebase.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using System.Collections.Generic;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_RVWatchedForWorld : IConvertableToGAEvent, IFlurryEvent, IFirebaseEvent {
    public readonly string worldName;

    public string eventName => "rv_watched_for_world";

    public AE_RVWatchedForWorld(string worldName) {
      this.worldName = worldName;
    }

    /// <summary>
    /// Only the GA label is set, from the world name; no action is passed.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, label: worldName);

    /// <summary>
    /// Firebase and Flurry both put the name under the world_name key.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("world_name", worldName.firebaseParam());

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams().addAnd("world_name", worldName);
  }
}
