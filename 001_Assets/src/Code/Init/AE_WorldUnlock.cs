/*
 * Records an attempt to unlock a world, sent as Mission_Unlock with the world name, how the unlock
 * was tried and whether it worked.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  public class AE_WorldUnlock : IFirebaseEvent {
    readonly string worldName;
    readonly Type unlockedBy;
    readonly bool successful;

    public string eventName => "Mission_Unlock";

    /// <summary>
    /// Unlock_Mode is the enum member name, e.g. "WatchAds", and Unlock_Status is "Successful" or
    /// "Unsuccessful".
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("Map_Name", worldName.firebaseParam())
                   .addAnd("Unlock_Mode", unlockedBy.ToString().firebaseParam())
                   .addAnd("Unlock_Status", (successful ? "Successful" : "Unsuccessful").firebaseParam());

    /// <summary>
    /// Member names are sent as they stand, so renaming one changes the reported Unlock_Mode value.
    /// </summary>
    public enum Type {
      Gameplay, WatchAds, PurchasedWithCoins, PurchasedWithMoney, UnlockEverything
    }

    public AE_WorldUnlock(string worldName, Type unlockedBy, bool successful) {
      this.worldName = worldName;
      this.unlockedBy = unlockedBy;
      this.successful = successful;
    }
  }
}
