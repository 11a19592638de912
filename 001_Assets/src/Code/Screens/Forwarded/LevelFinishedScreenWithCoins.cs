/*
 * For a won level, prepareForShowing counts the win in a saved player value, picks the winnings (a
 * random locked car, or coins based on the distance driven) and grants them at once. It then wraps
 * the base workflow, so that after the time animation either the car is shown or the coin amount
 * is set and doubling is offered. Doubling goes through an optional popup and then a rewarded
 * video; a watched video adds the same coins again and restarts the cooldown. winnings holds the
 * current choice and is reset to zero coins on every preparation.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Ads;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.LevelFinish;
using Assets.modules.module_sounds;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Extensions;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using PopupResult = Assets.Code.Screens.LevelFinish.FreeCoinsPopup.PopupResult;

namespace Assets.Code.Screens.Forwarded {
  /// <summary>
  /// A level finished screen that gives winnings for a won level: a locked car of the world now and
  /// then, else coins for the metres driven, which a rewarded video may double.
  /// </summary>
  public abstract class LevelFinishedScreenWithCoins : LevelFinishedScreenNormal {
    [SerializeField, NotNull] protected Text coinAmount;
    [SerializeField, NotNull] WinningsBox _winningsBox;
    [SerializeField, NotNull] WatchIncentivizedAdButton _watchAdButton;

    /// <summary>Coins won: <paramref name="amount"/> times <paramref name="multiplier"/>, rounded.</summary>
    public class CurrencyWinnings {
      public readonly int fullAmount;
      /// <summary>
      /// For example, 37 coins with a multiplier of 1.5 is 55.5, which rounds to 56.
      /// Mathf.RoundToInt sends halves to the even number, so 2.5 gives 2.
      /// </summary>
      public CurrencyWinnings(int amount, float multiplier) { fullAmount = Mathf.RoundToInt(amount * multiplier); }
    }

    public class CarWinnings {
      public readonly CarsSkinModel car;
      public CarWinnings(CarsSkinModel car) { this.car = car; }
    }

    public new abstract class Init : LevelFinishedScreenNormal.Init, IScreenWithCoinsView {
      readonly LevelFinishedScreenWithCoins backing;
      protected readonly FKRsGameConfig config;
      protected readonly RewardedAds ads;
      protected readonly VirtualCoinsModule.Init coinsModule;
      protected readonly WatchIncentivizedAdButton.Init watchIncentivizedInit;
      protected readonly RewardedPlacement doubleCoinsPlacement = RewardedPlacements.DOUBLE_LEVEL_FINISH_REWARD;
      /// <summary>
      /// Left is a won car, right is coins; it starts as zero coins.
      /// </summary>
      protected readonly Ref<Either<CarWinnings, CurrencyWinnings>> winnings = Ref.a(noWinnings);
      readonly CarMaterialFactory carMaterialFactory;
      readonly Option<FreeCoinsPopup> freeCoinsPopup;
      readonly Option<SoundInfo> watchAdToGetMoreCoinsSound;
      /// <summary>How many levels the player has won, which decides the guaranteed car wins.</summary>
      readonly PrefVal<uint> finishedTimes = PrefVal.player.uinteger("levels-finished-times", 0);

      static Either<CarWinnings, CurrencyWinnings> noWinnings => new Either<CarWinnings, CurrencyWinnings>(new CurrencyWinnings(0, 1));

      protected Init(
        LevelFinishedScreenWithCoins backing, com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream,
        WorldModel world, FKRsGameConfig config, GameConfigCommon commonConfig, LORVARELAnalytics analytics,
        Option<SoundInfo> watchAdToGetMoreCoinsSound, RewardedAds ads, CarMaterialFactory carMaterialFactory,
        Option<FreeCoinsPopupPrefab> freeCoins, Option<VirtualCoinsModule.Init> coinsModuleOpt,
        Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
        Option<System.Fn<Future<Unit>>> permissionAskerOpt
      ) : base(backing, world, analytics) {
        this.backing = backing;
        this.config = config;
        this.ads = ads;
        this.carMaterialFactory = carMaterialFactory;
        this.watchAdToGetMoreCoinsSound = watchAdToGetMoreCoinsSound;
        // coinsModuleOpt must hold a module: get unwraps it here, at construction.
        coinsModule = coinsModuleOpt.get;
        // Cloned inactive under the screen once, then reused on every showing.
        freeCoinsPopup = freeCoins.map(p => p.prefab.clone(parent: backing.transform, setActive: false));
        watchIncentivizedInit = new WatchIncentivizedAdButton.Init(
          backing._watchAdButton, "level-finish-double-coins", config.levelFinishSettings.cooldownDuration
        );
      }

      /// <summary>
      /// For a won level the winnings are given now (the car unlocked, or the coins added and
      /// saved) and shown once the screen is entered.
      /// </summary>
      public override void prepareForShowing(
        Either<ExtraLevelId, LevelId> levelId, LevelCompletedFkrData data, bool skipTimeAndStarsAnimation = false
      ) {
        // The base resets tracker, calls hideAll (which also hides the box and the ad button
        // below) and sets the time workflow that is wrapped further down.
        base.prepareForShowing(levelId, data, skipTimeAndStarsAnimation);
        var common = data.levelCompleteData.commonData;
        // Reset first, so a lost level leaves zero coins and the plain base workflow.
        winnings.value = noWinnings;
        if (!common.state.isWon()) return;
        // Incremented before the choice, so the first win is matched against guaranteedCarWinAfter
        // as 1.
        finishedTimes.value++;
        var rewards = config.levelFinishSettings;
        var range = rewards.coinsEarnedRandomRange;
        // Only locked cars outside the default ones can be won. Coins are the distance times
        // coinsPerTravelledMeter times one plus a random bonus from the range: 500 m at 0.1 with a
        // bonus of 0.2 gives 60.
        winnings.value = getRandomWinnings(
          finishedTimes.value, rewards, world.carsSkinModelsWithoutDefaultCars.Where(c => !c.isUnlocked.value).ToList(),
          () => new CurrencyWinnings(
            Mathf.RoundToInt(common.distance * rewards.coinsPerTravelledMeter * (1 + Random.Range(range.from, range.to))), 1
          )
        );
        // Captured, so the new workflow calls the previous one and not itself.
        var baseWorkflow = workflow;
        winnings.value.voidFold(
          car => {
            // The car is unlocked now, so it is granted even if the workflow never runs.
            car.car.unlockPermanently();
            workflow = () => baseWorkflow().map(_ => {
              backing._winningsBox.gameObject.SetActive(true);
              backing._winningsBox.carButton.setModel(car.car, carMaterialFactory);
              return F.unit;
            });
          },
          coins => {
            // Coins are added and saved now; the workflow only displays them.
            coinsModule.model.value += coins.fullAmount;
            CurrencyModel.saveOnDisk();
            analytics.report(new AE_Coins(true, coins.fullAmount, AE_Coins.Action.RaceComplete));
            // After the time, coinTimer shows the amount and may animate it in a subclass;
            // doubling is offered only after that.
            workflow = () => baseWorkflow().flatMap(_ => coinTimer(coins.fullAmount)).map(_ => {
              offerToDouble(coins);
              return F.unit;
            });
          }
        );
      }

      protected override void hideAll() {
        base.hideAll();
        backing._winningsBox.gameObject.SetActive(false);
        // The winnings box and the ad button also start hidden on each showing.
        watchIncentivizedInit.setActive(false);
      }

      /// <summary>
      /// A car when the play count is one of the guaranteed ones or by the base chance, while the
      /// world has a locked car; else the coins.
      /// </summary>
      protected virtual Either<CarWinnings, CurrencyWinnings> getRandomWinnings(
        uint finishedTimes, LevelFinishRewards rewards, List<CarsSkinModel> eligibleCars,
        System.Fn<CurrencyWinnings> getCurrencyWinnings
      ) =>
        eligibleCars.Count > 0 && (rewards.guaranteedCarWinAfter.Contains(finishedTimes) || Random.value < rewards.baseCarWinChance)
          ? new Either<CarWinnings, CurrencyWinnings>(new CarWinnings(eligibleCars[Random.Range(0, eligibleCars.Count)]))
          : new Either<CarWinnings, CurrencyWinnings>(getCurrencyWinnings());

      /// <summary>
      /// The base sets the text and completes at once.
      /// </summary>
      protected virtual Future<Unit> coinTimer(int coins) {
        backing.coinAmount.text = coins.ToString();
        return Future.successful(F.unit);
      }

      /// <summary>Once the doubling's cooldown is over, the button offers to double the coins.</summary>
      void offerToDouble(CurrencyWinnings coins) {
        // While the cooldown runs, no button appears and the coins stay as given.
        if (!watchIncentivizedInit.adCooldownFinished) return;
        watchIncentivizedInit.setActive(true);
        watchIncentivizedInit.animateIn();
        watchAdToGetMoreCoinsSound.playIfSet();
        // Kept in tracker, so the handler lasts for this showing only; the button is hidden on
        // click so it cannot be pressed again.
        watchIncentivizedInit.uiClick.subscribe(tracker, _ => {
          watchIncentivizedInit.setActive(false);
          showFreeCoinsPopup(coins);
        });
      }

      /// <summary>
      /// Without a popup the video is requested directly; with one, only OkClicked leads to the
      /// video, and any other result ends with nothing doubled.
      /// </summary>
      protected virtual Future<Unit> showFreeCoinsPopup(CurrencyWinnings coins) =>
        freeCoinsPopup.fold(
          () => showAdToDoubleCoin(coins),
          popup => popup.show(coins.fullAmount).flatMap(result =>
            result == PopupResult.OkClicked ? showAdToDoubleCoin(coins) : Future.successful(F.unit)
          )
        );

      /// <summary>When no rewarded video can be shown, this completes at once and nothing is doubled.</summary>
      protected virtual Future<Unit> showAdToDoubleCoin(CurrencyWinnings coins) {
        // Returns from the first result; with none, the loop is skipped and the method falls
        // through.
        foreach (var result in ads.showRewarded(this.analyticsScreenName(), doubleCoinsPlacement))
          return result.videoWatched.map(watched => {
            // Only a watched video pays: the cooldown restarts and the same amount is added again,
            // so the text shows the double, for example 60 becomes 120.
            if (watched) {
              watchIncentivizedInit.resetCooldownTimer();
              coinsModule.model.value += coins.fullAmount;
              CurrencyModel.saveOnDisk();
              analytics.report(new AE_Coins(true, coins.fullAmount, AE_Coins.Action.RaceCompleteDoubleCoins));
              backing.coinAmount.text = (coins.fullAmount * 2).ToString();
            }
            return F.unit;
          });
        return Future.successful(F.unit);
      }

      /// <summary>
      /// The screen shows the coins view, but not the experience or premium currency views.
      /// </summary>
      public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some<IScreenWithCoinsView>(this);
      IRxVal<bool> IScreenWithCoinsView.coinsViewEnabled => RxVal.cached(true);
      IRxVal<bool> IScreenWithCoinsView.expViewEnabled => RxVal.cached(false);
      IRxVal<bool> IScreenWithCoinsView.premiumCurrencyViewEnabled => RxVal.cached(false);
    }
  }
}
