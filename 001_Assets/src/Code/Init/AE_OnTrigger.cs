/*
 * Generic event carrying a free-form action and label, sent as on_trigger to Google Analytics,
 * Flurry and Firebase with the same two values in each.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_OnTrigger : IConvertableToGAEvent, IFlurryEvent, IFirebaseEvent {
    public readonly string action, label;

    public string eventName => "on_trigger";

    public AE_OnTrigger(string action, string label) {
      this.action = action;
      this.label = label;
    }

    /// <summary>
    /// Passes action and label positionally as the GAEvent's second and third arguments.
    /// </summary>
    public GAEvent toGA() => new GAEvent(eventName, action, label);

    /// <summary>
    /// Firebase and Flurry use the same action and label keys, differing only in value types.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("action", action.firebaseParam())
                   .addAnd("label", label.firebaseParam());

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
                 .addAnd("action", action)
                 .addAnd("label", label);
  }
}
