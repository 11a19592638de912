/*
 * Analytics event for a tap on the level-selection screen, sent as LevelSelection with a single
 * UserTap entry.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  public class AE_WorldSelection : IFirebaseEvent {
    readonly Button button;
    readonly Option<string> worldName;

    public string eventName => "LevelSelection";

    /// <summary>
    /// A present world name is sent in preference to the button; with no name and Button.MiniGames
    /// the value is "MiniGames".
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("UserTap", worldName.getOrElse(button.ToString()).firebaseParam());

    public AE_WorldSelection(Button button, Option<string> worldName) {
      this.button = button;
      this.worldName = worldName;
    }

    public enum Button {
      World, MiniGames
    }
  }
}
