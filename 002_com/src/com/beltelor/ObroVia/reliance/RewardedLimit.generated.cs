/*
 * Gives RewardedLimit value equality: two limits are equal when they hold the same preference
 * value and the same daily limit. The hash combines both, so it agrees with equality.
 */
using System;
using com.beltelor.LORVARELLib.Data;

namespace com.beltelor.ObroVia.reliance {
public partial struct RewardedLimit : IEquatable<RewardedLimit> {
  public RewardedLimit(PrefVal<PlacementShownModel> placementModel, uint dailyLimit) {
    this.placementModel = placementModel;
    this.dailyLimit = dailyLimit;
  }

  /// <summary>
  /// With two arguments this is the static object.Equals, so a null placementModel on either side
  /// compares without throwing.
  /// </summary>
  public bool Equals(RewardedLimit other) =>
    Equals(placementModel, other.placementModel) && dailyLimit == other.dailyLimit;
  public override bool Equals(object obj) => obj is RewardedLimit l && Equals(l);
  public override int GetHashCode() => HashCode.Combine(placementModel, dailyLimit);
  public static bool operator ==(RewardedLimit a, RewardedLimit b) => a.Equals(b);
  public static bool operator !=(RewardedLimit a, RewardedLimit b) => !a.Equals(b);
  public override string ToString() =>
    $"{nameof(RewardedLimit)}({nameof(placementModel)}: {placementModel}, {nameof(dailyLimit)}: {dailyLimit})";
}
}
