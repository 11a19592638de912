/*
 * Balloon-pop completion event: takes the mini-game completion name and counter parameter and adds
 * the popped balloon count.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_BalloonPopComplete : AE_MiniGameComplete {
    readonly uint balloonsPopped;

    public AE_BalloonPopComplete(uint balloonsPopped, string eventPrefix, uint timesPlayed) : base(
      eventPrefix, timesPlayed
    ) {
      this.balloonsPopped = balloonsPopped;
    }

    /// <summary>
    /// The count is sent as text under BalloonPop, so 12 becomes "12".
    /// </summary>
    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      base.firebaseParams().addAnd("BalloonPop", balloonsPopped.ToString().firebaseParam());
  }
}
