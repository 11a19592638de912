/*
 * Reports analytics events to Firebase as a pipeline stage. Each incoming event is turned into a
 * validated Firebase event. A valid event is logged to the client, and an invalid one is dropped
 * with a warning that lists its errors.
 */
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.ObroVia.Analytics {
  public class LORVARELAnalyticsFirebaseReporter : LORVARELAnalyticsPipelineStage<IFirebaseEvent, Unit>, LORVARELAnalyticsPipelineStage<IFirebaseEvent> {
    public readonly IFirebaseAnalytics firebaseClient;
    public readonly ILog log;

    public LORVARELAnalyticsFirebaseReporter(IFirebaseAnalytics firebaseClient, ILog log) {
      this.firebaseClient = firebaseClient;
      this.log = log;
    }

    public Unit report(IFirebaseEvent data) {
      var eitherEvent = FirebaseEvent.create(data.eventName, data.firebaseParams());
      if (log.isDebug()) log.debug($"{nameof(LORVARELAnalyticsFirebaseReporter)} event: {eitherEvent}");

      // The body returns after its first value, so a valid event is sent once and the warning path
      // is skipped.
      foreach (var firebaseEvent in eitherEvent.rightValue) {
        firebaseClient.logEvent(firebaseEvent);
        return F.unit;
      }

      var errors = eitherEvent.leftOrThrow.mkString("\n");
      if (log.isWarn()) log.warn($"{nameof(LORVARELAnalyticsFirebaseReporter)}:\n{errors}");
      return F.unit;
    }

    /// <summary>
    /// Non-generic stage entry point that forwards to report and discards the Unit result.
    /// </summary>
    void LORVARELAnalyticsPipelineStage<IFirebaseEvent>.report(IFirebaseEvent data) => report(data);
  }
}
