/*
 * Gates rewarded videos by a daily cap: limitReached asks the wrapped placement model about
 * dailyLimit, and videoWatched writes back the model's watched() result.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using GenerationAttributes;

namespace com.beltelor.ObroVia.reliance {
[Record]
public partial struct RewardedLimit {
  public readonly PrefVal<PlacementShownModel> placementModel;
  readonly uint dailyLimit;
  public bool limitReached => placementModel.value.limitReached(dailyLimit);
  public void videoWatched() {
    placementModel.value = placementModel.value.watched();
  }
}
}
