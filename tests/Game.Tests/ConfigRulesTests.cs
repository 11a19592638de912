/*
 * Checks small rules of config types: where the mini-games button shows, when mini-games
 * monetization is on, and the one-byte storage of the button type. It also covers value equality
 * of world ids and config records, and the per-day count of rewarded placement views and its
 * serialization.
 */
using System;
using Assets.Code;
using Assets.Code.Configuration;
using Assets.Code.MiniGames;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.ObroVia.reliance;
using Xunit;
using ButtonType = Assets.Code.MiniGames.MiniGamesCfg.MiniGamesButtonType;

namespace Game.Tests {
  public class ConfigRulesTests {
    [Fact]
    public void miniGamesDefaultConfigShowsSmallStartButtonAndWorldSelect() {
      // Defaults: small start-screen button plus world select, 10 coins per win, monetization on.
      var cfg = MiniGamesCfg.defaultCfg;
      Assert.Equal(ButtonType.StartScreenSmallAndWorldSelect, cfg.miniGamesButtonType);
      Assert.True(cfg.miniGamesButtonType.showStartScreenSmallButton());
      Assert.False(cfg.miniGamesButtonType.showStartScreenLargeButton());
      Assert.True(cfg.miniGamesButtonType.showInWorldSelect());
      Assert.Equal(10, cfg.coinsForWinning);
      Assert.True(cfg.monetizationEnabled);
    }

    [Theory]
    [InlineData(true, false, true)]
    [InlineData(false, true, true)]
    [InlineData(false, false, false)]
    public void miniGamesMonetizationIsOffOnlyWhenBothAdKindsAreOff(bool rewarded, bool banner, bool expected) {
      // Monetization is on when either ad flag is on, so only false and false turn it off.
      var cfg = new MiniGamesCfg(ButtonType.WorldSelectOnly, rewarded, banner, 5);
      Assert.Equal(expected, cfg.monetizationEnabled);
    }

    [Theory]
    [InlineData(ButtonType.StartScreenSmall, true, false, false)]
    [InlineData(ButtonType.StartScreenLarge, false, true, false)]
    [InlineData(ButtonType.StartScreenLargeAndWorldSelect, false, true, true)]
    [InlineData(ButtonType.WorldSelectOnly, false, false, true)]
    [InlineData((ButtonType) 9, false, false, false)]
    public void miniGamesButtonTypePicksWhereTheButtonShows(ButtonType type, bool small, bool large, bool worldSelect) {
      Assert.Equal(small, type.showStartScreenSmallButton());
      Assert.Equal(large, type.showStartScreenLargeButton());
      Assert.Equal(worldSelect, type.showInWorldSelect());
    }

    [Fact]
    public void miniGamesButtonTypeIsStoredAsItsByte() {
      var rw = MiniGamesCfg.MiniGamesButtonType_.rw;
      // The enum's underlying value is written as one byte: StartScreenLargeAndWorldSelect is 3,
      // WorldSelectOnly is 4.
      Assert.Equal(new byte[] { 0x03 }, rw.serialize(ButtonType.StartScreenLargeAndWorldSelect));
      Assert.Equal(ButtonType.WorldSelectOnly, rw.deserializeAll(new byte[] { 0x04 }).get);
      // No range check: an unknown byte decodes to an undefined value.
      Assert.Equal((ButtonType) 0x07, rw.deserializeAll(new byte[] { 0x07 }).get);
      // An empty input gives none rather than a default value.
      Assert.True(rw.deserializeAll(new byte[0]).isNone);
    }

    [Fact]
    public void worldIdsCompareByTheirString() {
      Assert.Equal(new WorldId("jungle"), new WorldId("jungle"));
      Assert.NotEqual(new WorldId("jungle"), new WorldId("Jungle"));
      // A default id wraps a null string: it hashes to 0 and equals an id built from null.
      Assert.Equal(0, default(WorldId).GetHashCode());
      Assert.True(default(WorldId) == new WorldId(null));
      // The id converts implicitly to its string.
      string asString = new WorldId("desert");
      Assert.Equal("desert", asString);
    }

    [Fact]
    public void configValuesCompareByValueExceptArrays() {
      // NaN multipliers compare equal, unlike == on NaN floats.
      Assert.Equal(new HeroDamageMultiplier(float.NaN), new HeroDamageMultiplier(float.NaN));
      var lottery = new CoinsSettings.Lottery(100, 20);
      // The hash is pinned: 39680 is the value for 100 and 20.
      Assert.Equal(39680, lottery.GetHashCode());
      var screens = new[] { Assets.Code.Screens.enums.ScreensEnum.CarSelect };
      var a = new CoinsSettings(lottery, 5000, new FreeCoinsForRewardedAd(100), screens);
      // Arrays compare by reference: the same screens array keeps the settings equal, while a
      // clone with equal contents does not.
      Assert.Equal(a, new CoinsSettings(lottery, 5000, new FreeCoinsForRewardedAd(100), screens));
      Assert.NotEqual(a, new CoinsSettings(lottery, 5000, new FreeCoinsForRewardedAd(100), (Assets.Code.Screens.enums.ScreensEnum[]) screens.Clone()));
      // A LevelCfg built from null equals the default struct.
      Assert.Equal(new LevelCfg(null), default(LevelCfg));
    }

    [Fact]
    public void rewardedPlacementCountResetsOnANewDay() {
      // Each watched returns a new model with the count raised, so a limit of 2 is reached at the
      // second view.
      var first = PlacementShownModel.a.watched();
      Assert.False(first.limitReached(2));
      var second = first.watched();
      Assert.True(second.limitReached(2));
      // A record from yesterday with count 5 does not count against today, and one more view after
      // it is still under the limit.
      var yesterday = new PlacementShownModel(DateTime.Now.AddDays(-1), 5);
      Assert.False(yesterday.limitReached(2));
      Assert.False(yesterday.watched().limitReached(2));
    }

    [Fact]
    public void rewardedPlacementCountSurvivesSerialization() {
      var model = new PlacementShownModel(new DateTime(2026, 3, 4, 5, 6, 7), 3);
      var bytes = PlacementShownModel.rw.serialize(model);
      Assert.Equal(model, PlacementShownModel.rw.deserializeAll(bytes).get);
      // A 5-byte input does not decode into a model.
      Assert.True(PlacementShownModel.rw.deserializeAll(new byte[5]).isNone);
    }
  }
}
