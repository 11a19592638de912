/*
 * Reports a clicked link by its URL under link_clicked. It shapes that one value into the formats
 * for Google Analytics, Flurry, Firebase and an ICrunchyEvent payload.
 */
using System.Collections.Generic;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_LinkClicked :
    IConvertableToGAEvent, IFlurryEvent, IFirebaseEvent, ICrunchyEvent
  {
    public readonly string url;

    public string eventName => "link_clicked";

    public AE_LinkClicked(string url) {
      this.url = url;
    }

    public GAEvent toGA() => new GAEvent(eventName, url);

    /// <summary>
    /// Only the Firebase value is given a trim mode, StartAndEnd; the other sinks get the URL
    /// unchanged.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("url", url.firebaseParam(FirebaseEvent.Trim.StartAndEnd));

    public IDictionary<string, string> flurryParams() =>
      FlurryEvent.createEmptyParams()
                 .addAnd("url", url);

    /// <summary>
    /// A new payload is built on each read, with the label "link" and a single url entry.
    /// </summary>
    public CrunchyData crunchy => new CrunchyData(
      "link",
      new Dictionary<string, string> {
        { "url", url }
      }
    );
  }
}
