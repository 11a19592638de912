/*
 * Analytics event raised when an alien is chosen, sent as Alien_Selection with the level label,
 * the chosen alien's name and how many aliens are unlocked.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  public class AE_Eltanix_AlienSelection : IFirebaseEvent {
    readonly string levelLabel;
    readonly string alienName;
    readonly int unlockedAliensCount;

    public string eventName => "Alien_Selection";

    /// <summary>
    /// The unlocked count is widened to a long and sent as a number rather than text, so 3 goes as
    /// the number 3, while the label and name go as strings.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("LevelLabel", levelLabel.firebaseParam())
                   .addAnd("AlienSelected", alienName.firebaseParam())
                   .addAnd("UnlockedAliensCount", unlockedAliensCount.toLong().firebaseParam());

    public AE_Eltanix_AlienSelection(string levelLabel, string alienName, int unlockedAliensCount) {
      this.levelLabel = levelLabel;
      this.alienName = alienName;
      this.unlockedAliensCount = unlockedAliensCount;
    }
  }
}
