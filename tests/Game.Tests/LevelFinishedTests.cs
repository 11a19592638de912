using System.Collections.Generic;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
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

    sealed class NoVideos : RewardedAds {
      public Option<RewardedAdResult> showRewarded(string screen, RewardedPlacement placement) => F.none<RewardedAdResult>();
      public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) => RxVal.cached(AdAvailability.NotAvailable);
    }

    static LevelCompletedRcData won(float metres) => new LevelCompletedRcData(
      new LevelCompletedFkrData(new LevelCompleteData(new LevelCompleteCommonData(WeaGameState.Won, 42, metres))), new FinishData(1)
    );

    [Fact]
    public void aWonLevelShowsAndAddsTheCoinsWonMarksTheLevelDoneAndNextPicksTheNextLevel() {
      var main = Placeholders.create<Main>();
      var data = (DataForGameTypeFKR) main.gameData;
      var coins = new VirtualCoinsModule.Init(data.currencyModule.coinsModule, main.transform, main.transform, RxVal.cached(false), new GameCoinsModel(new DisposableTracker()));
      WorldModel city() => new WorldModel(data.worlds[0], true, RxVal.cached(false), new CarsSkinModel.Factory(F.none<CarPartModels>(), RxVal.cached(false)).some());
      var world = city();
      var screen = (LevelFinishedScreenRC.Init) data.levelFinishedScreen.prefab.clone().createScreen(
        new Subject<Assets.Code.Screens.Events.ScreenEvent>(), world, DefaultGameConfigs.fkrs(F.none<float>(), F.none<uint[]>()),
        DefaultGameConfigs.common, LORVARELAnalytics.noOp, F.none<Assets.modules.module_sounds.SoundInfo>(), new NoVideos(),
        main.carMaterialFactory, F.none<Assets.Code.Screens.LevelFinish.FreeCoinsPopupPrefab>(), F.none<Assets.Code.Experience.LevelUpModule.Init>(),
        coins.some(), F.none<VirtualPremiumCurrencyModule.Init>(), F.none<System.Fn<com.beltelor.LORVARELLib.Concurrent.Future<Unit>>>()
      );
      var next = new List<Option<Assets.Code.Screens.enums.ScreensEnum>>();
      screen.next.subscribe(NeverDisposeDisposableTracker.instance, next.Add);

      screen.prepareForShowing(new Either<ExtraLevelId, LevelId>(new LevelId(0)), won(1000), new Code.GamePrefs(), new RaceEventData("City", "1", "police-car"));
      screen.onEnter();
      PlayerLoop.runFor(10);

      // 1000 m at 0.1 coins a metre, -15%..+10%, a quarter of it for a first place without a trophy
      var coinsWon = coins.model.value;
      Assert.InRange(coinsWon, 21, 28);
      Assert.Equal(coinsWon.ToString(), screen.gameObject.transform.Find("coinAmount").GetComponent<Text>().text);
      Assert.Equal(1, city().levelsCompleted.value);
      Assert.True(world.levels[1].isUnlocked);
      Pointer.click(screen.gameObject.transform.Find("_next").gameObject);
      Assert.Single(next);
    }
  }
}
