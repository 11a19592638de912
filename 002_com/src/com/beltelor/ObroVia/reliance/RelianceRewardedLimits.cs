using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.reliance {
  /// <summary>
  /// How many rewarded videos a placement may show a day, as the remote values set it. The count of
  /// each limited placement is kept in the preferences; one limit object is made for a placement,
  /// so every reader sees the same count.
  /// </summary>
  public sealed class RelianceRewardedLimits {
    readonly Fn<RewardedPlacement, Option<uint>> dailyLimit;
    readonly Dictionary<RewardedPlacement, RewardedLimit> limits = new Dictionary<RewardedPlacement, RewardedLimit>();

    public RelianceRewardedLimits(Fn<RewardedPlacement, Option<uint>> dailyLimit) {
      this.dailyLimit = dailyLimit;
    }

    public Option<RewardedLimit> getLimit(RewardedPlacement placement) {
      if (limits.TryGetValue(placement, out var existing)) return existing.some();
      return dailyLimit(placement).map(count => {
        var limit = new RewardedLimit(
          PrefVal.player.custom(
            $"reliance-rewarded-shown-{placement.value}", PlacementShownModel.a, PlacementShownModel.rw
          ),
          count
        );
        limits[placement] = limit;
        return limit;
      });
    }
  }
}
