/*
 * Parses the bundled remote config JSON into the game config and checks its values, the failures
 * on bad input and the built-in defaults. Each failing case edits the same text with a string
 * Replace, so every searched snippet must appear verbatim in the data file. The last test covers
 * the new car's price falling as its cooldown runs out.
 */
using System.IO;
using Assets.Code.Configuration;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using Xunit;

namespace Game.Tests {
  public class ConfigParsingTests {
    /// <summary>
    /// Read once from the data folder next to the test assembly and shared by every test.
    /// </summary>
    static readonly string json = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "data", "fkrs-config.json"));

    /// <summary>
    /// Left holds the lookup error, Right the parsed config.
    /// </summary>
    static Either<ConfigLookupError, FKRsGameConfig> parse(string text) => Config.parseJson(text, FKRsGameConfig.parser);

    [Fact]
    public void aRemoteConfigDocumentBecomesTheGameConfig() {
      var cfg = parse(json).rightOrThrow;
      Assert.Equal(4u, cfg.carSelectCfg.itemsPerPage);
      Assert.Equal(new[] { ScreensEnum.CarSelect, ScreensEnum.LevelFinished }, cfg.coins.screensToShowBuyBox);
      Assert.Equal(500, cfg.coins.lottery.boxPrice);
      Assert.Equal(new uint[] { 3, 10, 20, 35 }, cfg.levelFinishSettings.guaranteedCarWinAfter);
      Assert.Equal(MiniGamesCfg.MiniGamesButtonType.StartScreenSmallAndWorldSelect, cfg.miniGames.get.miniGamesButtonType);
      Assert.False(cfg.miniGames.get.bannerMonetizationEnabled);
      // heroDamageMultiplierOpt.value is an Option that becomes none when the field can't be read,
      // as a later test shows.
      Assert.Equal(1.5f, cfg.levelSettings.get.heroDamageMultiplierOpt.value.get.value);
      Assert.Equal(100u, cfg.carCustomization.get.baseCoinPrice.value);
    }

    [Theory]
    [InlineData("\"items-per-page\": 4", "\"items-per-page\": -4", "car-select.items-per-page")]
    [InlineData("\"button-type\": \"small-and-world\"", "\"button-type\": \"tiny\"", "mini-games")]
    [InlineData("[\"CarSelect\", \"LevelFinished\"]", "[\"CarSelect\", \"Nowhere\"]", "screens-to-show-buy-lottery-box-button[1]")]
    [InlineData("\"lottery-price\": 500,", "", "coin-prices")]
    public void aBadValueFailsTheWholeConfigAndNamesItsPath(string good, string bad, string path) {
      var result = parse(json.Replace(good, bad));
      // A single bad field turns the whole parse into Left rather than a partial config.
      Assert.True(result.isLeft);
      Assert.Contains(path, result.__unsafeGetLeft.ToString());
    }

    [Fact]
    public void optionalSectionsMayBeMissingAndABadMultiplierIsDropped() {
      // Renaming the key hides the section, which then parses as none instead of failing.
      var withoutMiniGames = parse(json.Replace("\"mini-games\":", "\"unused\":")).rightOrThrow;
      Assert.True(withoutMiniGames.miniGames.isNone);
      // An unreadable multiplier drops only that value; the level settings still parse.
      var badMultiplier = parse(json.Replace("\"hero-damage-multiplier\": 1.5", "\"hero-damage-multiplier\": \"strong\"")).rightOrThrow;
      Assert.True(badMultiplier.levelSettings.isSome);
      Assert.True(badMultiplier.levelSettings.get.heroDamageMultiplierOpt.value.isNone);
    }

    [Fact]
    public void defaultConfigsUseTheOverridesOrTheBuiltInChances() {
      // With no overrides the built-in values apply: a 1% base car win chance and guaranteed wins
      // after 3, 10, 20 and 35.
      var builtIn = DefaultGameConfigs.fkrs(F.none<float>(), F.none<uint[]>());
      Assert.Equal(.01f, builtIn.levelFinishSettings.baseCarWinChance);
      Assert.Equal(new uint[] { 3, 10, 20, 35 }, builtIn.levelFinishSettings.guaranteedCarWinAfter);
      Assert.Equal(MiniGamesCfg.defaultCfg, builtIn.miniGames.get);
      var overridden = DefaultGameConfigs.fkrs(.5f.some(), new uint[] { 1 }.some());
      Assert.Equal(.5f, overridden.levelFinishSettings.baseCarWinChance);
      Assert.Equal(new uint[] { 1 }, overridden.levelFinishSettings.guaranteedCarWinAfter);
      Assert.Equal(120, DefaultGameConfigs.common.rateUs.delayTime.seconds);
    }

    [Fact]
    public void aNewCarGetsCheaperAsItsCooldownRunsOut() {
      // The price moves linearly with the time left on the 6-hour cooldown from 1500 to 3000: at 3
      // hours left it is 1500 + (3/6)·1500 = 2250.
      var cfg = new NewCarUnlockingModelCfg(6.hours(), new Range(1500, 3000));
      Assert.Equal(3000, cfg.carUnlockPrice(6.hours()));
      Assert.Equal(2250, cfg.carUnlockPrice(3.hours()));
      Assert.Equal(1500, cfg.carUnlockPrice(Duration.zero));
    }
  }
}
