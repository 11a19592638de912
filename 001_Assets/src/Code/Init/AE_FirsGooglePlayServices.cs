using System.Collections.Generic;
using Code;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  /// <summary>
  /// The first time the game asks the player to sign in to Google Play Games: the ask shown, then
  /// how the sign-in that follows it ended; with the launch it happened on.
  /// </summary>
  public class AE_FirsGooglePlayServices : IFirebaseEvent {
    readonly uint launchCount;
    readonly Action action;

    public string eventName => "FirstGooglePlayServices";

    public AE_FirsGooglePlayServices(GamePrefs gamePrefs, Action action) {
      launchCount = gamePrefs.launchCount.value;
      this.action = action;
    }

    public enum Action { PopupShown, SignedIn, SignInFailed }

    /// <summary>The action that a sign-in's result is reported as.</summary>
    public static Action toAction(bool signedIn) => signedIn ? Action.SignedIn : Action.SignInFailed;

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("Action", action.ToString().firebaseParam())
        .addAnd("LaunchCount", ((long) launchCount).firebaseParam());
  }
}
