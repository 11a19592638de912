/*
 * Builds the analytics event that is sent when a race ends. The constructor copies the race's data
 * and the current launch count. firebaseParams turns them into named Firebase parameters when the
 * event is reported.
 */
using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using Code;

namespace Assets.Code.Init {
  /// <summary>A race ended, won or not: where, the coins owned and won, its seconds, metres and place.</summary>
  public class AE_RaceEnd : IFirebaseEvent {
    readonly uint launchCount, place;
    readonly RaceEventData race;
    readonly int coins, coinsWon, time, distance, levelsCompleted;

    public string eventName => "Race_End";

    public AE_RaceEnd(
      GamePrefs gamePrefs, RaceEventData race, int coins, int coinsWon, int time, int distance,
      int levelsCompleted, uint place
    ) {
      // The launch count is read once here, so the event keeps the launch it was made in, whenever
      // it is reported.
      launchCount = gamePrefs.launchCount.value;
      this.race = race;
      this.coins = coins;
      this.coinsWon = coinsWon;
      this.time = time;
      this.distance = distance;
      this.levelsCompleted = levelsCompleted;
      this.place = place;
    }

    /// <summary>
    /// Each int and uint is widened to long, because the parameters take only string, long or
    /// double. World, level and car come from the race data as three separate parameters.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("World", race.world.firebaseParam()).addAnd("Level", race.level.firebaseParam())
        .addAnd("Car", race.car.firebaseParam()).addAnd("LaunchCount", ((long) launchCount).firebaseParam())
        .addAnd("Coins", ((long) coins).firebaseParam()).addAnd("CoinsWon", ((long) coinsWon).firebaseParam())
        .addAnd("Time", ((long) time).firebaseParam()).addAnd("Distance", ((long) distance).firebaseParam())
        .addAnd("LevelsCompleted", ((long) levelsCompleted).firebaseParam()).addAnd("Place", ((long) place).firebaseParam());
  }
}
