/*
 * Checks the level-finished screens of two game types by building each screen straight from the
 * game data of a Main made by Placeholders.create. Each case feeds the screen a won result and
 * runs the player loop. The first case follows a 1000-metre win through the coin reward, the shown
 * amount, the stored world progress and the next-screen event. The second follows a SolvoNor win
 * through its experience gain into the stored player level. Both wire in NoVideos so no rewarded
 * offer can ever be available, and the constructor resets the player loop before each case.
 */
using System.Collections.Generic;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Experience;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Weapons;
using Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class LevelFinishedTests {
    public LevelFinishedTests() => PlayerLoop.reset();

    /// <summary>
    /// Rewarded ads that never show and always report NotAvailable, so the screens can only take
    /// their no-video path.
    /// </summary>
    sealed class NoVideos : RewardedAds {
      public Option<RewardedAdResult> showRewarded(string screen, RewardedPlacement placement) => F.none<RewardedAdResult>();
      public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) => RxVal.cached(AdAvailability.NotAvailable);
    }

    /// <summary>
    /// Wraps a Won common result for the given distance in the nested data that the RC screen's
    /// prepareForShowing expects, with a FinishData of 1. The SolvoNor case wraps it once more.
    /// </summary>
    static LevelCompletedRcData won(float metres) => new LevelCompletedRcData(
      new LevelCompletedFkrData(new LevelCompleteData(new LevelCompleteCommonData(WeaGameState.Won, 42, metres))), new FinishData(1)
    );

    [Fact]
    public void aWonLevelShowsAndAddsTheCoinsWonMarksTheLevelDoneAndNextPicksTheNextLevel() {
      var main = Placeholders.create<Main>();
      var data = (DataForGameTypeFKR) main.gameData;
      var coins = new VirtualCoinsModule.Init(data.currencyModule.coinsModule, main.transform, main.transform, RxVal.cached(false), new GameCoinsModel(new DisposableTracker()));
      // Builds a fresh WorldModel over the first world's binding on every call, so the second call
      // below must read completion from stored state rather than from the instance the screen
      // updated.
      WorldModel city() => new WorldModel(data.worlds[0], true, RxVal.cached(false), new CarsSkinModel.Factory(F.none<CarPartModels>(), RxVal.cached(false)).some());
      var world = city();
      var screen = (LevelFinishedScreenRC.Init) data.levelFinishedScreen.prefab.clone().createScreen(
        new Subject<Assets.Code.Screens.Events.ScreenEvent>(), world, DefaultGameConfigs.fkrs(F.none<float>(), F.none<uint[]>()),
        DefaultGameConfigs.common, LORVARELAnalytics.noOp, F.none<Assets.modules.module_sounds.SoundInfo>(), new NoVideos(),
        main.carMaterialFactory, F.none<Assets.Code.Screens.LevelFinish.FreeCoinsPopupPrefab>(), F.none<LevelUpModule.Init>(),
        coins.some(), F.none<VirtualPremiumCurrencyModule.Init>(), F.none<System.Fn<com.beltelor.LORVARELLib.Concurrent.Future<Unit>>>()
      );
      // Collects every value the screen pushes on next, so the later click on _next can be
      // counted.
      var next = new List<Option<Assets.Code.Screens.enums.ScreensEnum>>();
      screen.next.subscribe(NeverDisposeDisposableTracker.instance, next.Add);

      screen.prepareForShowing(new Either<ExtraLevelId, LevelId>(new LevelId(0)), won(1000), new Code.GamePrefs(), new RaceEventData("City", "1", "police-car"));
      screen.onEnter();
      // The asserts read state only after ten seconds of player loop have run.
      PlayerLoop.runFor(10);

      // 1000 m at 0.1 coins a metre, -15%..+10%, a quarter of it for a first place without a trophy
      var coinsWon = coins.model.value;
      // Traced: 1000 × 0.1 gives 100 coins, the spread makes that 85 to 110, and a quarter of that
      // is 21.25 to 27.5. The bounds 21 and 28 leave room for rounding either way.
      Assert.InRange(coinsWon, 21, 28);
      Assert.Equal(coinsWon.ToString(), screen.gameObject.transform.Find("coinAmount").GetComponent<Text>().text);
      // A new model over the same world sees one completed level, so the win was persisted and not
      // just held in memory; the world's second level is also unlocked.
      Assert.Equal(1, city().levelsCompleted.value);
      Assert.True(world.levels[1].isUnlocked);
      Pointer.click(screen.gameObject.transform.Find("_next").gameObject);
      // Exactly one value arrives on next, so a single click must fire exactly once.
      Assert.Single(next);
    }

    [Fact]
    public void aWonSolvoNorLevelGivesItsExperienceWhichLevelsThePlayerUp() {
      var main = Placeholders.create<Main>();
      var data = (DataForGameTypeFKR) main.gameData;
      var coins = new VirtualCoinsModule.Init(data.currencyModule.coinsModule, main.transform, main.transform, RxVal.cached(false), new GameCoinsModel(new DisposableTracker()));
      var gems = new VirtualPremiumCurrencyModule.Init(data.currencyModule.premiumCurrencyModuleOpt.value.get, main.transform, main.transform, RxVal.cached(false), new PremiumCurrencyModel());
      // Player-level thresholds are 100 then 1000, with a gain of 150. A win at level 0 crosses
      // the first threshold and leaves 150 − 100 = 50, which the last two asserts read back from
      // the stored currencies.
      var exp = ScriptableObject.CreateInstance<ExperienceModule>().with("_playerLevelExp", new uint[] { 100, 1000 })
        .with("_levelExpGain", new uint[] { 150, 150 }).with("_extraLevelExpGain", new uint[] { 0 });
      var weapon = ScriptableObject.CreateInstance<Weapon>().with("_sku", "gun").with("_weaponUpgrades", new[] { new WeaponUpgrade() }).with("_endlessWeaponUpgrade", new WeaponUpgradeEndless());
      var weapons = new WeaponUpgradeData.Init(ScriptableObject.CreateInstance<WeaponUpgradeData>().with("_weapons", new[] { weapon })
        .with("_weaponRewardBinding", Placeholders.create<Assets.Code.SolvoNor.WeaponRewardBinding>()));
      var module = ScriptableObject.CreateInstance<SolvoNorLevelUpModule>().with("_experienceModule", exp)
        .with("_experienceBinding", Placeholders.create<ExperienceBinding>())
        .with("_gemRewards", new SolvoNorLevelUpModule.GemReward[0]).with("_weaponRewards", new SolvoNorLevelUpModule.WeaponReward[0]);
      // The level-up module gets empty gem and weapon reward lists, so no gem or weapon reward is
      // configured for this level-up.
      var levelUp = new SolvoNorLevelUpModule.Init(module, weapons, main.transform, gems, main.carMaterialFactory, RxVal.cached(F.none<CarsSkinModel>()));
      var world = new WorldModel(data.worlds[0], true, RxVal.cached(false), new CarsSkinModel.Factory(F.none<CarPartModels>(), RxVal.cached(false)).some());
      var screen = (LevelFinishedScreenSolvoNor.Init) Placeholders.create<LevelFinishedScreenSolvoNor>().createScreen(
        new Subject<Assets.Code.Screens.Events.ScreenEvent>(), world, DefaultGameConfigs.fkrs(F.none<float>(), F.none<uint[]>()),
        DefaultGameConfigs.common, LORVARELAnalytics.noOp, F.none<Assets.modules.module_sounds.SoundInfo>(), new NoVideos(),
        main.carMaterialFactory, F.none<Assets.Code.Screens.LevelFinish.FreeCoinsPopupPrefab>(), F.some<LevelUpModule.Init>(levelUp),
        coins.some(), gems.some(), F.none<System.Fn<com.beltelor.LORVARELLib.Concurrent.Future<Unit>>>()
      );

      screen.prepareForShowing(new Either<ExtraLevelId, LevelId>(new LevelId(0)), new LevelCompletedSolvonorData(won(1000), 3, false),
        new Code.GamePrefs(), new RaceEventData("City", "1", "police-car"), RxVal.cached(false), weapons.some());
      screen.onEnter();
      // Fifteen seconds of player loop run here, more than in the RC case, before anything is
      // read.
      PlayerLoop.runFor(15);

      // The text shows the full gain of 150, not the 50 left over after the level-up.
      Assert.Equal("150", screen.gameObject.transform.Find("experienceText").GetComponent<Text>().text);
      Assert.Equal(1, new CurrencyModel("player-level").value);
      Assert.Equal(50, new CurrencyModel("current-experience").value);
    }
  }
}
