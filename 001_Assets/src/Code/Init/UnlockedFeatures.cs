using Assets.Code.Configuration;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// Which content and features this build and player have. Buying the content (or a pro build)
  /// unlocks every world and car; currency can be bought only in the free build on a platform with
  /// a store.
  /// </summary>
  public class UnlockedFeatures {
    public readonly IRxVal<bool> unlockedAllWorldsAndCars;
    public readonly IRxVal<bool> unlockedAllWorlds;
    public readonly IRxVal<bool> canBuyCoins;
    public readonly IRxVal<bool> canBuyPremiumCurrency;
    /// <summary>One world in turn unlocked for a week; off when every world is unlocked anyway.</summary>
    public readonly bool weeklyWorldUnlock;
    /// <summary>Links out of the game (other games, web pages) are for the free build only.</summary>
    public readonly bool showExternalLinks;
    public readonly bool unlockNextWorldUponFinishingLastLevelOfCurrentWorld;
    /// <summary>Which ads the game shows: all, only the rewarded ones, or none.</summary>
    public readonly IRxVal<OperationMode> operationMode;

    public UnlockedFeatures(
      IRxVal<bool> contentPurchased, bool pro, bool allWorldsUnlocked, bool weeklyWorldUnlockEnabled,
      RuntimePlatform platform,
      UnlockNextWorldUponFinishingLastLevelOfCurrentWorld unlockNextWorldUponFinishingLastLevelOfCurrentWorld,
      IRxVal<OperationMode> operationMode
    ) {
      this.operationMode = operationMode;
      this.unlockNextWorldUponFinishingLastLevelOfCurrentWorld = unlockNextWorldUponFinishingLastLevelOfCurrentWorld.value;
      unlockedAllWorldsAndCars = pro ? RxVal.cached(true) : contentPurchased;
      unlockedAllWorlds = allWorldsUnlocked ? RxVal.cached(true) : unlockedAllWorldsAndCars;
      var canBuyCurrency = RxVal.cached(!pro && hasStore(platform));
      canBuyCoins = canBuyCurrency;
      canBuyPremiumCurrency = canBuyCurrency;
      weeklyWorldUnlock = weeklyWorldUnlockEnabled && !pro && !allWorldsUnlocked;
      showExternalLinks = !pro;
    }

    static bool hasStore(RuntimePlatform platform) {
      switch (platform) {
        case RuntimePlatform.Android:
        case RuntimePlatform.IPhonePlayer:
        case RuntimePlatform.OSXEditor:
        case RuntimePlatform.WindowsEditor:
          return true;
        default:
          return false;
      }
    }
  }
}
