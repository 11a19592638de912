/*
 * Balloon-pop start event: takes the mini-game start name and counter parameter and adds how many
 * balloons the round asks for.
 */
using System.Collections.Generic;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Init {
  public class AE_BalloonPopStart : AE_MiniGameStart {
    readonly uint balloonsToPop;

    public AE_BalloonPopStart(uint balloonsToPop, string eventPrefix, uint timesPlayed) : base(
      eventPrefix, timesPlayed
    ) {
      this.balloonsToPop = balloonsToPop;
    }

    /// <summary>
    /// Sent as text under BalloonCount after the base counter entry, e.g. 20 becomes "20".
    /// </summary>
    public override IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      base.firebaseParams().addAnd("BalloonCount", balloonsToPop.ToString().firebaseParam());
  }
}
