/*
 * Assembles the default game configuration from static readonly parts: banner screens, per-screen
 * offerwall options, rate-us and subscription timings, and general and initial settings all feed
 * into the shared `common` config. `advanced` wraps the advanced settings on its own. `fkrs` is a
 * method rather than a field, so every call builds a new config and applies its two optional
 * overrides.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code.GameType;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  public static class DefaultGameConfigs {
    static readonly ImmutableHashSet<ScreensEnum> showBannerScreens =
      ImmutableHashSet.Create(ScreensEnum.Play, ScreensEnum.LevelFinished, ScreensEnum.CarSelect);

    /// <summary>
    /// An empty per-network ban map, shared as one instance by the Start, CarSelect and
    /// LevelFinished entries below.
    /// </summary>
    static readonly ShowOfferwallScreenOpts defaultShowOfferwallScreenOpts = new ShowOfferwallScreenOpts(
      new Dictionary<AdNetwork, ShowOfferwallScreenOpts.BanMode>()
    );

    /// <summary>
    /// Static initializers run in declaration order, so this must stay below
    /// defaultShowOfferwallScreenOpts; moved above it, those three entries would hold null.
    /// MoneyController is the only screen with its own map, marking tapjoy_offerwall as SDKHandled.
    /// </summary>
    static readonly Dictionary<ScreensEnum, ShowOfferwallScreenOpts>
      showOfferwallScreens =
        new Dictionary<ScreensEnum, ShowOfferwallScreenOpts> {
          { ScreensEnum.Start, defaultShowOfferwallScreenOpts },
          {
            ScreensEnum.CarSelect,
            defaultShowOfferwallScreenOpts
          },
          {
            ScreensEnum.MoneyController,
            new ShowOfferwallScreenOpts(new Dictionary<AdNetwork, ShowOfferwallScreenOpts.BanMode> {
              { AdNetwork.tapjoy_offerwall, ShowOfferwallScreenOpts.BanMode.SDKHandled }
            })
          },
          { ScreensEnum.LevelFinished, defaultShowOfferwallScreenOpts }
        };

    static readonly RateUsData rateUs = new RateUsData(120.seconds());
    static readonly SubscriptionData subscription = new SubscriptionData(25.seconds(), consumableProductsActive: false);

    static readonly GeneralGameSettings generalGameSettings = new GeneralGameSettings(
      tournamentActive: true, showBannerScreens: showBannerScreens,
      showOfferwallScreens: showOfferwallScreens, giveFreeCoinsAfterRewardedAd: false, revivesActive: false
    );

    static readonly InitGameSettings initGameSettings = new InitGameSettings(minLevel: 1, minWorld: 1);

    /// <summary>
    /// Built from the fields above, which must already be set. Analytics data, next-world unlocking
    /// and worlds display mode are all left empty as none.
    /// </summary>
    public static readonly GameConfigCommon common = new GameConfigCommon(
      rateUs: rateUs, subscription: subscription,
      generalGameSettings: generalGameSettings,
      initGameSettings: initGameSettings,
      targetFps: 60,
      analyticsData: new AnalyticsData(Option<string>.None),
      datalytics: true,
      piracy_check_alert_active: false,
      congrats_skip_active: true,
      unlockNextWorldUponFinishingLastLevelOfCurrentWorld:
        F.none<UnlockNextWorldUponFinishingLastLevelOfCurrentWorld>(),
      worldsDisplayMode: F.none<WorldsDisplayMode>()
    );

    /// <summary>
    /// Whether all content is unlocked follows the build-time Defines constant, not a literal here.
    /// </summary>
    public static readonly AdvancedMotoGameConfig advanced = new AdvancedMotoGameConfig(
      new AdvancedSettings(
        timesToPlay: 5,
        onlineUpdateAdvancedSettingsAfter: 5.minutes(),
        allContentUnlocked: Defines.ALL_CONTENT_UNLOCKED
      )
    );

    /// <summary>
    /// Each override falls back to a default only when empty. For example, fkrs(None, Some(new
    /// uint[] { 5 })) yields baseCarWinChance 0.01 and guaranteedCarWinAfter { 5 }, while two Nones
    /// give 0.01 and { 3, 10, 20, 35 }.
    /// </summary>
    public static FKRsGameConfig
      fkrs(
        Option<float> baseCarWinningChanceOverride,
        Option<uint[]> guaranteedCarWinningAfterOverride
      ) =>
      new FKRsGameConfig(new FKRsGameCfgData(
          carSelectCfg: new CarSelectCfg(
            wrapCarouselAround: true, selectedPageItemsScale: 1.05f,
            adjacentToSelectedPageItemsScale: 0.7f, otherPagesItemsScale: 0.7f,
            spaceBetweenSelectedAndAdjacentPages: 860, spaceBetweenOtherPages: 660, itemsPerPage: 4,
            newCarUnlockingModel: new NewCarUnlockingModelCfg(
              carUnlockCooldown: 6.hours(), carUnlockPriceRange: new Range(min: 1500, max: 1500)
            )
          ),
          generalKids: new GeneralGameSettingsKids(worldUnlockDurationSeconds: 90, dayUnlocks: false),
          coins: new CoinsSettings(
            new CoinsSettings.Lottery(boxPrice: 500, additionalCarPrice: 1000),
            5000,
            new FreeCoinsForRewardedAd(100),
            screensToShowBuyBox: new[] { ScreensEnum.CarSelect }
          ),
          levelFinishSettings: new LevelFinishRewards(
            baseCarWinChance: baseCarWinningChanceOverride.getOrElse(.01f),
            guaranteedCarWinAfter: guaranteedCarWinningAfterOverride.getOrElse(new uint[] { 3, 10, 20, 35 }),
            coinsPerTravelledMeter: .1f,
            coinsEarnedRandomRange: new FRange(-.15f, .10f),
            cooldownDuration: 2.minutes()
          ),
          miniGamesCfg: new UnityOptionMiniGamesCfg(MiniGamesCfg.defaultCfg.some()),
          carCustomizationCfg: new UnityOptionCarCustomizationCfg(new CarCustomizationCfg(
            partUnlocksForAllCarsCfg: new PartUnlocksForAllCarsCfg(unlockAll: false),
            percentOfCarPartsUnlockedFromGroupByDefault:
              new PercentOfCarPartsUnlockedFromGroupByDefault(percent: 0F, maximumCount: 0),
            baseCoinPrice: new BaseCarPartPrice(100),
            showCustomizationTutorial: true
          ).some()),
          levelCfg: new UnityOptionLevelCfg(new LevelCfg(
              new UnityOptionHeroDamageMultiplier(new HeroDamageMultiplier(1).some())
            ).some()
          )
        )
      );
  }
}
