/*
 * Holds the game's seven configuration sections as one serializable value with field-by-field
 * equality, builds that value from a config tree through the static parsers, and can produce a new
 * FKRsGameConfig with a few values replaced by remote settings. The main parser reads car-select,
 * general-settings, coin-prices and level-finish-rewards as plain sections, and reads mini-games,
 * car-customization and level-settings as optional values wrapped in UnityOption types. override_
 * reads four remote keys. Any key that fails to parse is logged through optionLoggingError, and
 * the matching value from this instance is kept. override_ builds new objects and does not assign
 * to this instance's fields.
 */
using System;
using Assets.Code.Configuration;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.reliance;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.unity_serialization;
using static com.beltelor.LORVARELLib.Configuration.Config;
using static com.beltelor.LORVARELLib.Configuration.ConfigExts;
using static com.beltelor.LORVARELLib.Configuration.IConfigExts;
using static com.beltelor.LORVARELLib.Extensions.AnyExts;

namespace Assets.Code.Configuration {
  [Serializable] public class FKRsGameCfgData : IEquatable<FKRsGameCfgData> {
    public CarSelectCfg carSelectCfg;
    public GeneralGameSettingsKids generalKids;
    public CoinsSettings coins;
    public LevelFinishRewards levelFinishSettings;
    /// <summary>
    /// These three sections are optional and are stored in UnityOption wrappers; FKRsGameConfig
    /// casts them back to Option when it exposes them.
    /// </summary>
    public UnityOptionMiniGamesCfg miniGamesCfg;
    public UnityOptionCarCustomizationCfg carCustomizationCfg;
    public UnityOptionLevelCfg levelCfg;

    public FKRsGameCfgData(
      CarSelectCfg carSelectCfg, GeneralGameSettingsKids generalKids, CoinsSettings coins,
      LevelFinishRewards levelFinishSettings, UnityOptionMiniGamesCfg miniGamesCfg,
      UnityOptionCarCustomizationCfg carCustomizationCfg, UnityOptionLevelCfg levelCfg
    ) {
      this.carSelectCfg = carSelectCfg;
      this.generalKids = generalKids;
      this.coins = coins;
      this.levelFinishSettings = levelFinishSettings;
      this.miniGamesCfg = miniGamesCfg;
      this.carCustomizationCfg = carCustomizationCfg;
      this.levelCfg = levelCfg;
    }

    public override string ToString() =>
      $"FKRsGameCfgData(carSelectCfg: {carSelectCfg}, generalKids: {generalKids}, coins: {coins}, " +
      $"levelFinishSettings: {levelFinishSettings}, miniGamesCfg: {miniGamesCfg}, " +
      $"carCustomizationCfg: {carCustomizationCfg}, levelCfg: {levelCfg})";

    /// <summary>
    /// Combines field hashes as (hash * 397) ^ fieldHash, because multiplication binds before XOR,
    /// so field order affects the result. For example, a first field hashing to 5 gives 0 * 397 ^ 5
    /// = 5, and the next step starts from 5 * 397 = 1985. A null optional wrapper contributes 0.
    /// </summary>
    public override int GetHashCode() {
      var hash = 0;
      hash = hash * 397 ^ carSelectCfg.GetHashCode();
      hash = hash * 397 ^ generalKids.GetHashCode();
      hash = hash * 397 ^ coins.GetHashCode();
      hash = hash * 397 ^ levelFinishSettings.GetHashCode();
      hash = hash * 397 ^ (miniGamesCfg == null ? 0 : miniGamesCfg.GetHashCode());
      hash = hash * 397 ^ (carCustomizationCfg == null ? 0 : carCustomizationCfg.GetHashCode());
      hash = hash * 397 ^ (levelCfg == null ? 0 : levelCfg.GetHashCode());
      return hash;
    }

    /// <summary>
    /// The first four sections are compared by calling their Equals directly. The optional ones go
    /// through the static object.Equals, which treats two nulls as equal and a single null as
    /// unequal.
    /// </summary>
    public bool Equals(FKRsGameCfgData other) =>
      !ReferenceEquals(null, other)
      && carSelectCfg.Equals(other.carSelectCfg)
      && generalKids.Equals(other.generalKids)
      && coins.Equals(other.coins)
      && levelFinishSettings.Equals(other.levelFinishSettings)
      && Equals(miniGamesCfg, other.miniGamesCfg)
      && Equals(carCustomizationCfg, other.carCustomizationCfg)
      && Equals(levelCfg, other.levelCfg);

    public override bool Equals(object obj) {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is FKRsGameCfgData && Equals((FKRsGameCfgData) obj);
    }

    /// <summary>
    /// Both operators use the static object.Equals, which settles null operands before it calls the
    /// instance Equals.
    /// </summary>
    public static bool operator ==(FKRsGameCfgData left, FKRsGameCfgData right) => Equals(left, right);
    public static bool operator !=(FKRsGameCfgData left, FKRsGameCfgData right) => !Equals(left, right);

    /// <summary>
    /// Each section is parsed under its own key. mini-games and car-customization use opt() and
    /// level-settings uses optGet, so these three are read as optional values inside their
    /// UnityOption wrappers.
    /// </summary>
    public static readonly Parser<object, FKRsGameCfgData> parser =
      configParser.flatMapTry((path, subConfig) => new FKRsGameCfgData(
        subConfig.get("car-select", carSelectCfgParser),
        subConfig.get("general-settings", generalGameSettingsKidsParser),
        subConfig.get("coin-prices", coinsSettingsParser),
        subConfig.get("level-finish-rewards", levelFinishRewardsParser),
        subConfig.get("mini-games", miniGamesCfgParser.opt().map(a => new UnityOptionMiniGamesCfg(a))),
        subConfig.get("car-customization", carCustomizationCfgParser.opt().map(a => new UnityOptionCarCustomizationCfg(a))),
        new UnityOptionLevelCfg(subConfig.optGet("level-settings", levelCfgParser))
      ));

    public FKRsGameConfig override_(IRelianceConfigs config) {
      // The remote reward replaces only coinsForWinning, and only inside an existing mini-games
      // section, because mapping over value leaves an absent section absent. The uint is passed
      // through toIntClamped because coinsForWinning is read as an int.
      var miniGamesUnityOption = optionLoggingError(config.parseUInt("base_minigames_reward")).fold(
        () => miniGamesCfg,
        (uint rewardCoins) => new UnityOptionMiniGamesCfg(miniGamesCfg.value.map(
          (MiniGamesCfg cfg) => new MiniGamesCfg(cfg.miniGamesButtonType, cfg.rewardedVideoMonetizationEnabled, cfg.bannerMonetizationEnabled, rewardCoins.toIntClamped())
        ))
      );

      // As with mini-games, an absent car-customization section stays absent. Only baseCoinPrice
      // is swapped, and every other part of the section is copied into the new
      // CarCustomizationCfg.
      var carCustomizationUnityOption = optionLoggingError(config.parseUInt("base_car_part_price")).map(
        v => new BaseCarPartPrice(v)
      ).fold(
        () => carCustomizationCfg,
        (BaseCarPartPrice price) => new UnityOptionCarCustomizationCfg(carCustomizationCfg.value.map(
          (CarCustomizationCfg cfg) => new CarCustomizationCfg(cfg.partUnlocksForAllCarsCfg, cfg.percentOfCarPartsUnlockedFromGroupByDefault, price, cfg.showCustomizationTutorial)
        ))
      );

      // The lambda ignores the previous LevelCfg and builds a new one that holds only the remote
      // multiplier. This happens only when level settings were present, since the map runs over
      // levelCfg.value.
      var levelCfgUnityOption = optionLoggingError(config.parseFloat("hero_damage_multiplier")).map(
        v => new HeroDamageMultiplier(v)
      ).fold(
        () => levelCfg,
        (HeroDamageMultiplier damageMultiplier) => new UnityOptionLevelCfg(levelCfg.value.map(
          _ => new LevelCfg (new UnityOptionHeroDamageMultiplier(damageMultiplier.some()))
        ))
      );
      // The lottery, world price and buy-box screens are taken from this instance. Only the coins
      // given for a watched rewarded ad can come from free_coins_amount, which falls back to the
      // current amount through getOrElse.
      return new FKRsGameConfig(new FKRsGameCfgData(
        carSelectCfg: carSelectCfg,
        generalKids: generalKids,
        coins: new CoinsSettings(
          this.coins.lottery,
          this.coins.worldCoinPrice,
          optionLoggingError(config.parseInt("free_coins_amount")).map(v => new FreeCoinsForRewardedAd(v)).getOrElse(this.coins.coinsToGiveForWatchedRewardedAd),
          this.coins.screensToShowBuyBox
        ),
        levelFinishSettings: levelFinishSettings,
        miniGamesCfg: miniGamesUnityOption,
        carCustomizationCfg: carCustomizationUnityOption,
        levelCfg: levelCfgUnityOption
      ));
    }

    /// <summary>
    /// Turns a parse result into an Option. A Left error message is logged and becomes None, and a
    /// Right value becomes Some, which lets override_ fall back to its current value on None.
    /// </summary>
    internal static Option<A> optionLoggingError<A>(Either<string, A> either) {
      return either.fold(s => { Log.d.error(s); return Option<A>.None; }, val => val.some());
    }

    /// <summary>
    /// Reads the car carousel scales, spacings and items per page. new-car-unlocking is a nested
    /// section parsed by NewCarUnlockingModelCfg.parser.
    /// </summary>
    public static readonly Parser<object, CarSelectCfg> carSelectCfgParser =
      configParser.flatMapTry((path, cfg) => new CarSelectCfg(
        cfg.getBool("wrap-carousel-around"),
        cfg.getFloat("selected-page-items-scale"),
        cfg.getFloat("adjacent-to-selected-page-items-scale"),
        cfg.getFloat("other-pages-items-scale"),
        cfg.getInt("space-between-selected-and-adjacent-pages"),
        cfg.getInt("space-between-other-pages"),
        cfg.getUInt("items-per-page"),
        cfg.get("new-car-unlocking", NewCarUnlockingModelCfg.parser)
      ));

    public static readonly Parser<object, GeneralGameSettingsKids> generalGameSettingsKidsParser =
      configParser.flatMapTry((path, cfg) => new GeneralGameSettingsKids(
        cfg.getFloat("world-unlock-duration-seconds"),
        cfg.getBool("day-unlocks")
      ));

    /// <summary>
    /// The two lottery prices are grouped into CoinsSettings.Lottery.
    /// screens-to-show-buy-lottery-box-button is a list whose elements are parsed by
    /// GameConfigCommon.screensParser and copied into an array.
    /// </summary>
    public static readonly Parser<object, CoinsSettings> coinsSettingsParser =
      configParser.flatMapTry((path, cfg) => new CoinsSettings(
        lottery: new CoinsSettings.Lottery(
          boxPrice: cfg.getInt("lottery-price"),
          additionalCarPrice: cfg.getInt("lottery-additional-car-price")
        ),
        worldCoinPrice: cfg.getInt("unlock-world-coin-price"),
        coinsToGiveForWatchedRewardedAd: new FreeCoinsForRewardedAd(cfg.getInt("coins-to-give-for-watched-rewarded-ad")),
        screensToShowBuyBox: cfg.getList("screens-to-show-buy-lottery-box-button", GameConfigCommon.screensParser).ToArray()
      ));

    /// <summary>
    /// guaranteed-car-win-after-x-plays is a list of unsigned counts. The random coin range and the
    /// cooldown use their own range and Duration parsers.
    /// </summary>
    public static readonly Parser<object, LevelFinishRewards> levelFinishRewardsParser =
      configParser.flatMapTry((path, cfg) => new LevelFinishRewards(
        baseCarWinChance: cfg.getFloat("base-car-win-chance"),
        guaranteedCarWinAfter: cfg.getList("guaranteed-car-win-after-x-plays", uintParser).ToArray(),
        coinsPerTravelledMeter: cfg.getFloat("coins-per-travelled-meter"),
        coinsEarnedRandomRange: cfg.getFRange("coins-earned-random-range"),
        cooldownDuration: cfg.get("finish-reward-cooldown-duration", Duration.configParser)
      ));

    public static readonly Parser<object, MiniGamesCfg> miniGamesCfgParser = configParser.flatMapTry((path, cfg) => new MiniGamesCfg(
      miniGamesButtonType: cfg.get("button-type", miniGamesButtonTypeParser),
      rewardedVideoMonetizationEnabled: cfg.getBool("rewarded-video-monetization-enabled"),
      bannerMonetizationEnabled: cfg.getBool("banner-monetization-enabled"),
      coinsForWinning: cfg.getInt("coins-for-winning")
    ));

    /// <summary>
    /// Compares the string exactly and case-sensitively against five names. Any other value, such
    /// as "Small", yields None and produces no button type.
    /// </summary>
    static readonly Parser<object, MiniGamesCfg.MiniGamesButtonType> miniGamesButtonTypeParser =
      stringParser.flatMap((path, s) =>
      s == "small" ? MiniGamesCfg.MiniGamesButtonType.StartScreenSmall.some() :
      s == "large" ? MiniGamesCfg.MiniGamesButtonType.StartScreenLarge.some() :
      s == "small-and-world" ? MiniGamesCfg.MiniGamesButtonType.StartScreenSmallAndWorldSelect.some() :
      s == "large-and-world" ? MiniGamesCfg.MiniGamesButtonType.StartScreenLargeAndWorldSelect.some() :
      s == "world-only" ? MiniGamesCfg.MiniGamesButtonType.WorldSelectOnly.some() :
      Option<MiniGamesCfg.MiniGamesButtonType>.None
    );

    /// <summary>
    /// The default-unlock percentage and its maximum count come from two separate keys but are
    /// stored together in one PercentOfCarPartsUnlockedFromGroupByDefault.
    /// </summary>
    public static readonly Parser<object, CarCustomizationCfg> carCustomizationCfgParser = configParser.flatMapTry((path, cfg) => new CarCustomizationCfg(
      partUnlocksForAllCarsCfg: new PartUnlocksForAllCarsCfg(cfg.getBool("part-unlocks-for-all-cars")),
      percentOfCarPartsUnlockedFromGroupByDefault: new PercentOfCarPartsUnlockedFromGroupByDefault(cfg.getFloat("percent-of-car-parts-unlocked-by-default"),
        cfg.getUInt("maximum-count-of-unlocked-car-parts-by-default")),
      baseCoinPrice: new BaseCarPartPrice(cfg.getUInt("base-part-coin-price")),
      showCustomizationTutorial: cfg.getBool("show-tutorial")
    ));

    /// <summary>
    /// A missing or non-float hero-damage-multiplier does not fail this parser. rightValue keeps
    /// only a successful read, so the multiplier inside the new LevelCfg is simply empty.
    /// </summary>
    public static readonly Parser<object, LevelCfg> levelCfgParser = configParser.flatMapTry((path, cfg) => {
      var heroDamageMultiplier =  (cfg.eitherFloat("hero-damage-multiplier").rightValue.map(a => new HeroDamageMultiplier(a)));

      return new LevelCfg (new UnityOptionHeroDamageMultiplier(heroDamageMultiplier));
    });
  }
}
