/*
 * Analytics event for claiming a daily reward, sent under DailyReward_Claim with the day number
 * and whether the reward was doubled by watching an ad.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;

namespace Assets.Code.Init {
  public class AE_DailyRewards : IFirebaseEvent {
    readonly int dayCount;
    readonly bool doubledWithAd;

    public string eventName => "DailyReward_Claim";

    /// <summary>
    /// DayCount is widened and sent as a number, not text; RewardClaim is "DoubleUp" when doubled,
    /// otherwise "Claim".
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
                   .addAnd("DayCount", dayCount.toLong().firebaseParam())
                   .addAnd("RewardClaim", (doubledWithAd ? "DoubleUp" : "Claim").firebaseParam());

    public AE_DailyRewards(int dayCount, bool doubledWithAd) {
      this.dayCount = dayCount;
      this.doubledWithAd = doubledWithAd;
    }
  }
}
