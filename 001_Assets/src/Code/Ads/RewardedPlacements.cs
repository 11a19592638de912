/*
 * Fixed rewarded ad placements, each built once from a name string when the class is first used
 * and then shared. Callers pick a field to name the reward they offer, such as free coins, a
 * revive, doubled rewards or an unlock. The names need not match the field names;
 * `LEVEL_FINISH`-style mismatches like `PONY_ITEM` using "Unlock_Pony_Skin" are kept as they
 * stand.
 */
using com.beltelor.ObroVia.AdNetworks;

namespace Assets.Code.Ads {
  public static class RewardedPlacements {
    public static readonly RewardedPlacement GET_FREE_COINS_HOME = new RewardedPlacement("Free_Coins_Home");
    public static readonly RewardedPlacement GET_FREE_COINS_STORE = new RewardedPlacement("Free_Coins_Store");
    public static readonly RewardedPlacement MINI_GAME = new RewardedPlacement("Free_MiniGame");
    public static readonly RewardedPlacement REVIVE = new RewardedPlacement("Revive");
    public static readonly RewardedPlacement DOUBLE_LEVEL_FINISH_REWARD = new RewardedPlacement("Reward_Double");
    public static readonly RewardedPlacement DOUBLE_DAILY_REWARD = new RewardedPlacement("Daily_Reward_Double");
    public static readonly RewardedPlacement UNLOCK_CAR_PART = new RewardedPlacement("Unlock_Car_Part");
    public static readonly RewardedPlacement WORLD_UNLOCK = new RewardedPlacement("Unlock_World");
    public static readonly RewardedPlacement PONY_ITEM = new RewardedPlacement("Unlock_Pony_Skin");
    public static readonly RewardedPlacement REFILL_FUEL = new RewardedPlacement("Refill_Fuel");
    public static readonly RewardedPlacement UNLOCK_CAR_FROM_CAR_SELECT_SCREEN = new RewardedPlacement("Unlock_Car_Car_Select");
    /// <summary>
    /// Same pattern as the others; the name just wraps onto the next line.
    /// </summary>
    public static readonly RewardedPlacement UNLOCK_CAR_FROM_LEVEL_WINNINGS = new RewardedPlacement(
      "Unlock_Car_Level_Winnings");
    public static readonly RewardedPlacement GET_FREE_GEM = new RewardedPlacement("Free_Gem");
  }
}
