using System.Linq;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using Facebook.Unity;

namespace com.beltelor.ObroVia.FacebookCore {
  /// <summary>Facebook's app events: the app's activation and the game's events, for Facebook's ads.</summary>
  public sealed class FacebookCoreWrapper {
    public static readonly FacebookCoreWrapper instance = new FacebookCoreWrapper();

    FacebookCoreWrapper() {}

    public void setIsDebugEnabled(bool enabled) => FB.DebugEnabled = enabled;

    /// <summary>Tells Facebook that the app started; the stage it gives sends the game's events as app events.</summary>
    public LORVARELAnalyticsPipelineStage<IFirebaseEvent> activateApp() {
      if (!FB.IsInitialized) FB.Init();
      FB.ActivateApp();
      return new AppEventsReporter();
    }

    /// <summary>While limited, Facebook may not use the events for ads.</summary>
    public void setLimitEventAndDataUsage(bool limit) => FB.LimitAppEventUsage = limit;

    sealed class AppEventsReporter : LORVARELAnalyticsPipelineStage<IFirebaseEvent> {
      public void report(IFirebaseEvent data) {
        var value = data.firebaseParams().Values.Select(p => p.bValue).FirstOrDefault(v => v.isSome);
        FB.LogAppEvent(data.eventName, value.isSome ? (float?) value.__unsafeGetValue : null);
      }
    }
  }
}
