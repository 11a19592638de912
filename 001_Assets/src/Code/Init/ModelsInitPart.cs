using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Weapons;
using Code;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.u3d_gps_bridge;

namespace Assets.Code.Init {
  /// <summary>
  /// The models of the player's progress that the whole game shares: the worlds (unlocked when
  /// everything is unlocked, when free or when earned: where the rule is on, by winning the last
  /// level of the world before) and whether the player ever bought something.
  /// </summary>
  public class ModelsInitPart {
    /// <summary>The car customization settings and the part models that all cars share.</summary>
    public sealed class CustomizationInitData {
      public readonly CarCustomizationCfg cfg;
      public readonly CarPartModels sharedModels;

      public CustomizationInitData(CarCustomizationCfg cfg, CarPartModels sharedModels) {
        this.cfg = cfg;
        this.sharedModels = sharedModels;
      }

      public override string ToString() => $"{nameof(CustomizationInitData)}({cfg})";
    }

    /// <summary>Kept across launches: once true it stays true.</summary>
    static readonly PrefVal<bool> everPurchased = PrefVal.player.boolean("something-ever-purchased", false);

    public readonly ImmutableArray<WorldModel> wModels;
    public readonly IRxVal<bool> somethingEverPurchased;
    public readonly IRxVal<bool> removeAds;
    public readonly GamePrefs gamePrefs;
    public readonly IGpsBinding gpsBinding;
    public readonly Option<CustomizationInitData> customizationInitData;
    public readonly CarsSkinModel.Factory carSkinFactory;
    /// <summary>The weapons and their upgrades, in a mode that has them.</summary>
    public readonly Option<WeaponUpgradeData.Init> weaponData;
    /// <summary>Every car of the game, with whether the player has it.</summary>
    public readonly AllCarsModel allCars;
    public readonly Option<WorldsDisplayMode> worldsDisplayMode;

    public ModelsInitPart(
      DataForGameType gameData, Option<IAPStateProvider> iapStates, IRxVal<bool> removeAds,
      LORVARELAnalytics analytics, ITiming timing, Option<GreedyGamePromotion.Init> ggPromotion,
      UnlockedFeatures unlocked, Option<CustomizationInitData> customizationInitData,
      CarsSkinModel.Factory carSkinFactory, Option<WorldsDisplayMode> worldsDisplayMode,
      GamePrefs gamePrefs, IGpsBinding gpsBinding, Option<Achievements> achievements
    ) {
      this.removeAds = removeAds;
      this.gamePrefs = gamePrefs;
      this.gpsBinding = gpsBinding;
      this.customizationInitData = customizationInitData;
      this.carSkinFactory = carSkinFactory;
      this.worldsDisplayMode = worldsDisplayMode;

      using (timing.frameScope("worlds")) {
        // The first world is always free.
        wModels = gameData.worlds.Select((binding, idx) =>
          new WorldModel(binding, unlockedByDefault: idx == 0, unlocked.unlockedAllWorlds, carSkinFactory.some())
        ).ToImmutableArray();
        if (unlocked.unlockNextWorldUponFinishingLastLevelOfCurrentWorld)
          for (var idx = 1; idx < wModels.Length; idx++) {
            var (world, next) = (wModels[idx - 1], wModels[idx]);
            world.levelsCompleted.subscribe(NeverDisposeDisposableTracker.instance, done => {
              if (done >= world.levels.Length) next.unlockPermanently();
            });
          }
      }

      foreach (var states in iapStates) {
        var purchased = RxValOps.anyOf(
          gameData.gameIAPs.all(IAP.StoreKind.Android).Select(_ => states.getState(_.iap).isPurchasedBool()), true
        );
        purchased.subscribe(NeverDisposeDisposableTracker.instance, p => { if (p) everPurchased.value = true; });
      }
      somethingEverPurchased = everPurchased;

      weaponData = gameData.maybeWeaponUpgrade.map(data => new WeaponUpgradeData.Init(data));
      using (timing.frameScope("cars")) allCars = AllCarsModel.create(gameData, carSkinFactory);
    }

    public override string ToString() =>
      $"{nameof(ModelsInitPart)}({nameof(wModels)}: {wModels.Length}, {nameof(somethingEverPurchased)}: {somethingEverPurchased.value})";
  }
}
