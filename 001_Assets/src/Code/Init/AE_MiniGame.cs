/*
 * Mini-game start and completion events share one base that holds a name prefix and a play count.
 * The concrete classes build their names from the prefix, and the base also derives its parameter
 * key from it. Subclasses such as the balloon-pop events add their entries to that same
 * dictionary.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  public class AE_MiniGameStart : AE_MiniGame {
    public override string eventName => $"{eventPrefix}_Start";

    public AE_MiniGameStart(string eventPrefix, uint timesPlayed) : base(eventPrefix, timesPlayed) {}
  }

  public class AE_MiniGameComplete : AE_MiniGame {
    public override string eventName => $"{eventPrefix}_Complete";
    
    public AE_MiniGameComplete(string eventPrefix, uint timesPlayed) : base(eventPrefix, timesPlayed) { }
  }

  public abstract class AE_MiniGame : IFirebaseEvent {
    protected readonly string eventPrefix;
    readonly uint timesPlayed;

    public abstract string eventName { get; }

    protected AE_MiniGame(string eventPrefix, uint timesPlayed) {
      this.eventPrefix = eventPrefix;
      this.timesPlayed = timesPlayed;
    }

    /// <summary>
    /// Key and name both follow the prefix, e.g. prefix "Balloon" with count 3 gives event
    /// Balloon_Start and entry BalloonCounter = "3".
    /// </summary>
    public virtual IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd($"{eventPrefix}Counter", timesPlayed.ToString().firebaseParam());
  }
}
