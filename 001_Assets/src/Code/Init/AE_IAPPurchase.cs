/*
 * Records an in-app purchase attempt by its analytics id and whether it succeeded. Under the name
 * iap_purchase it reports the same two fields to Google Analytics, Flurry and Firebase, each in
 * that sink's own format.
 */
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using System.Collections.Generic;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_IAPPurchase : IConvertableToGAEvent, IFlurryEvent, IFirebaseEvent {
    public readonly string analyticsId;
    public readonly bool success;

    public string eventName => "iap_purchase";

    public AE_IAPPurchase(string analyticsId, bool success) {
      this.analyticsId = analyticsId;
      this.success = success;
    }

    /// <summary>
    /// The outcome becomes the GA action, "success" or "failure", and the id becomes the label.
    /// </summary>
    public GAEvent toGA() =>
      new GAEvent(eventName, action: success ? "success" : "failure", label: analyticsId);

    /// <summary>
    /// success is sent through bool.ToString(), so it arrives as "True" or "False" in both Firebase
    /// and Flurry.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("id", analyticsId.firebaseParam())
                   .addAnd("success", success.ToString().firebaseParam());

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
                 .addAnd("id", analyticsId)
                 .addAnd("success", success.ToString());
  }
}
