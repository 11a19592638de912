/*
 * Sets up one game type at startup by wiring reactive subscriptions and modules, then handing
 * factory callbacks to the generic MainController.init. Opened local notifications feed analytics.
 * The coin and premium-currency modules share one plus-icon flag built from billing support, a
 * promise-fed value and unlocked features. Scores and level achievements go to the games service
 * through streams filtered on sign-in. Notification scheduling follows the settings toggle. The
 * screens callback gets the shared game state, the selected car, a buy-currency subject and a
 * promise. The purchases callback then receives the finished screens part.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Experience;
using Assets.Code.GameType;
using Assets.Code.Init.LocalNotification;
using Assets.Code.Models;
using Assets.Code.Screens.Shop;
using Assets.modules.module_sounds;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.u3d_gps_bridge;

namespace Assets.Code.Init {
  public class MainControllerFKRs :
    MainController<AdsInitPartFKRs, ScreensInitPartFKR, PurchasesInitPartFKRs> {
    /// <summary>
    /// The method has no yield, so all setup below runs as soon as it is called, and the enumerator
    /// it returns comes from the base controller's init.
    /// </summary>
    public static IEnumerator init(
      MainControllerInitArgs args, FKRsGameConfig gameConfig, DataForGameTypeFKR gameData
    ) {
      var notifications = LocalNotifications.createInstance();
      // The subscription lives as long as the common tracker, like every other subscription in
      // this method.
      notifications.receivedNotifications.subscribe(
        args.commonArgs.tracker, notification => {
          if (Log.d.isDebug()) Log.d.debug($"Notification received: {notification.asString()}");
          // Only notifications whose user data the scheduler recognises as its own are reported as
          // opened; any other notification is just logged in debug builds.
          if (LocalNotificationScheduler.checkUserDataIsLocalNotification(notification.userData)) {
            args.analytics.report(new AE_LocalNotificationOpened(
              new LocalNotificationId(notification.id), DateTime.Now, notification.userData
            ));
          }
        }
      );
      // The ads part is built once here, so the createAdsInitPart callback and the shop dialog's
      // rewarded ads both use this same instance.
      var adsInitPart = new AdsInitPartFKRs(new AdsInitPartArgs(
        args.offerwall, args.ads, args.analytics, args.gameConfigCommon,
        args.adsDisabled, args.ggPromotion, args.relianceApi
      ), gameConfig, args.commonArgs.modelsInitPart.wModels);

      var gameState = new FKRsStateModel();

      // Without an IAB this is a constant false. Otherwise it is true only when the billing
      // stream's nested option flattens to Some.
      IRxVal<bool> billingSupported = args.iab.fold(
        RxVal.cached(false),
        iab => iab.billingSupported.toRxVal().map(opt => Option.flatten(opt).isSome)
      );

      var selectedCar = RxRef.a(F.none<CarsSkinModel>());
      // The flag reads false until its promise is completed. The promise is passed into the
      // screens args below.
      var disableCurrencyViewPlusIcon = Future<IRxVal<bool>>.async(out var disableCurrencyViewPlusIconPromise).toRxVal(false);

      // Common coins stuff
      IRxVal<bool> mkDisablePlusIfIapNotSupported(bool isPremiumCurrency) =>
        billingSupported.zip(
          disableCurrencyViewPlusIcon,
          isPremiumCurrency ? args.unlockedFeatures.canBuyPremiumCurrency : args.unlockedFeatures.canBuyCoins,
          (_billingSupported, _disableCoinsViewPlusIcon, canBuyCurrency) =>
            _billingSupported && !_disableCoinsViewPlusIcon && canBuyCurrency
        );

      // Passing false selects canBuyCoins. For example, billing supported, flag still false and
      // canBuyCoins false gives false, because all three must hold.
      var coinsCurrencyModule = new VirtualCoinsModule.Init(
        gameData.currencyModule.coinsModule,
        args.additionalButtonsPanel,
        args.canvasTransform,
        mkDisablePlusIfIapNotSupported(false),
        new GameCoinsModel(args.commonArgs.tracker)
      );
      // The premium module exists only when the game data has one, and it uses
      // canBuyPremiumCurrency in its plus-icon flag.
      var premiumCurrencyModuleOpt = gameData.currencyModule.premiumCurrencyModuleOpt.value.map(module => new VirtualPremiumCurrencyModule.Init(
        module, args.additionalButtonsPanel, args.canvasTransform,
        mkDisablePlusIfIapNotSupported(true),
        new PremiumCurrencyModel()
      ));

      // Scores reach the games service only through the stream filtered to signed-in true, zipped
      // with the score stream. Each resulting value is cast to float and submitted to the given
      // leaderboard.
      void submitScore(LeaderboardId leaderboardId, com.beltelor.LORVARELLib.Reactive.IObservable<float> score) {
        args.gpsBinding.signedIn.filter(a => a).zip(score, (_, _score) => _score).subscribe(
          args.commonArgs.tracker, _score => args.gpsBinding.submitScore(leaderboardId, _score)
        );
      }

      // Leaderboards
      foreach (var leaderboardId in
        args.leaderboardsAchievementsOpt.flatMap(a => a.leaderboards.maxCoinsId.value)
      ) {
        // The max-coins board gets the saved coin count, and only when that leaderboard id is
        // configured.
        submitScore(
          leaderboardId, coinsCurrencyModule.model.savedRx.map(coins => (float) coins)
        );
      }

      foreach (var leaderboardId in
        args.leaderboardsAchievementsOpt.flatMap(a => a.leaderboards.totalCoinsOverLifetimeId.value)
        ) {
        // The lifetime board gets the running total of coins earned rather than the current
        // balance.
        submitScore(
          leaderboardId, coinsCurrencyModule.model.totalCoinsOverLifetime.map(coins => (float) coins)
        );
      }

      // Level up module
      var levelUpData = gameData.maybeLevelUpModule.zip(args.commonArgs.modelsInitPart.weaponData).map(tpl => {
        // levelUpData is None unless both a level-up module and weapon data are present.
        var (module, upgradeData) = tpl;
        // The SolvoNor variant additionally takes upgrade data, the premium currency module, car
        // materials and the shared selectedCar. Any other module type falls back to the plain
        // init.
        return module is SolvoNorLevelUpModule solvoNorLevelUp
          ? (LevelUpModule.Init) new SolvoNorLevelUpModule.Init(
            solvoNorLevelUp, upgradeData, args.additionalButtonsPanel,
            premiumCurrencyModuleOpt.get,
            args.commonArgs.carMaterialFactory,
            selectedCar)
          : new LevelUpModule.Init(module, args.additionalButtonsPanel);
      });

      // Leaderboards/achievements
      foreach (var levelUpModuleInit in levelUpData) {
        // With no leaderboards/achievements config the list is empty and nothing is subscribed.
        // For a threshold of 5, an achievement is submitted whenever the combined stream yields
        // level 5 or higher.
        foreach (var expLevelAchievement in args.leaderboardsAchievementsOpt.fold(
          () => ImmutableArray<ExpLevelAchievement>.Empty,
          a => a.achievements.expLevelReached.ToImmutableArray()
        ))
          args.gpsBinding.signedIn.filter(F.identity).zip(
              levelUpModuleInit.playerLevelView, (_, _level) => _level
            )
            .filter(level => level >= expLevelAchievement.level)
            .subscribe(args.commonArgs.tracker, _ => { args.gpsBinding.submitAchievement(expLevelAchievement.gpsId); });
      }

      var dailyRewardsModel = gameState.dailyRewardsModel;
      // One daily-rewards instance is cloned under the screens transform. It supplies notification
      // texts here and is also handed to the screens args.
      var dailyRewards = gameData.currencyModule.dailyRewards.prefab.clone(parent: args.screens.transform);

      ImmutableArray<WorldModel> wModels = args.commonArgs.modelsInitPart.wModels;

      // This runs before the settings subscription below, which reads the same wModels when
      // deciding which unlock notifications to schedule.
      if (args.unlockedFeatures.weeklyWorldUnlock) {
        WorldUnlocker.unlockWorldIfNeeded(wModels);
      }

      // Turning notifications on cancels both scheduled ids before rescheduling, so repeated
      // toggles replace existing entries instead of stacking them.
      Settings.localNotificationsEnabled.subscribe(
        args.commonArgs.tracker, on => {
          if (on) {
            notifications.cancelNotification(LocalNotificationScheduler.DAILY_REWARD);
            notifications.cancelNotification(LocalNotificationScheduler.WORLD_UNLOCK);
            if (args.unlockedFeatures.weeklyWorldUnlock) {
              // needNotification yields pairs of unlock time and world. Each pair schedules one
              // notification that uses that world's own texts.
              foreach (var tpl in WorldUnlocker.needNotification(wModels)) {
                tpl.ua((unlockTime, unlockWorld) => {
                  LocalNotificationScheduler.scheduleUnlockWorldNotification(
                    notifications, unlockTime, unlockWorld.binding.notificationTexts,
                    Log.@default, args.analytics
                  );
                });
              }
            }

            LocalNotificationScheduler.scheduleDailyRewardNotification(
              notifications, dailyRewardsModel.nextRewardAvailableAt, dailyRewards.notificationTexts,
              Log.@default, args.analytics
            );
          }
          else {
            // Turning notifications off clears everything, including notifications scheduled by
            // other code that share this instance.
            notifications.cancelAll();
          }
        }
      );

      // Music/Sfx analytics
      AudioSettings.soundsEnabled.changes().subscribe(
        args.commonArgs.tracker,
        a => args.analytics.report(new AE_Settings(AE_Settings.Type.Sound, a._2))
      );

      // As with sound, the second element of each change pair is the value reported.
      AudioSettings.musicEnabled.changes().subscribe(
        args.commonArgs.tracker,
        a => args.analytics.report(new AE_Settings(AE_Settings.Type.Music, a._2))
      );

      // The controller is created only on first access. Its unlock check re-scans all cars on
      // every call rather than caching the result.
      var carUnlocksController = F.lazy(() => {
        Func<bool> anyCarCanBeUnlocked = () => args.commonArgs.modelsInitPart.allCars.models.Any(car => !car.isUnlocked.value);
        return new CarUnlocksController(
          gameConfig.carSelectCfg.newCarUnlockingModel, anyCarCanBeUnlocked,
          notifications, args.analytics
        );
      });
      // This stays empty when there is no IAB; otherwise it collects the defined billing-support
      // values. The shop dialog factory receives it.
      var iabSupportedF = args.iab.map(iab => iab.billingSupported.collect(iabOpt => iabOpt)).extract();

      // The shop dialog and the purchases part receive this same subject, which connects
      // buy-currency presses in the dialog to the purchases part.
      var buyCurrencyButtonPressed = new Subject<PurchasesInitPartFKRs.BuyingCurrency>();

      return MainController<AdsInitPartFKRs, ScreensInitPartFKR, PurchasesInitPartFKRs>.init(
        args.commonArgs,
        createAdsInitPart: () => adsInitPart,
        createScreensPart: (selectedWorld, ads) => {
          // The lottery button prefab is cloned only when the lazy value is first read, and the
          // loggedLazy wrapper is given the name "BuyBoxButton".
          LazyVal<BuyBoxButton.Init> buyBoxButton = F.loggedLazy("BuyBoxButton", () => new BuyBoxButton.Init(
            gameData.currencyModule.lotteryButton.prefab.clone<BuyBoxButton>(parent: args.additionalButtonsPanel),
            coinsCurrencyModule.model.rx, gameConfig.coins.lottery.boxPrice, gameState.gameFreeBoxes.rxBoxes
          ));
          var screenInitArgsFkr = createScreensInitPartArgsFkr(
            args, gameConfig, gameData, selectedWorld, ads, carUnlocksController, gameState, levelUpData,
            gameData.currencyModule.lotteryScreen, dailyRewards, disableCurrencyViewPlusIconPromise,
            (screen, parent, onPurchaseSuccess) => {
              // Each call of this factory clones a fresh shop dialog under the parent it is given.
              var dialog = gameData.currencyModule.shopDialog.prefab.clone<ShopDialogBinding>(parent: parent);
              return new ShopDialogBinding.Init(dialog,
                screen, iabSupportedF, coinsCurrencyModule, premiumCurrencyModuleOpt,
                gameData.gameIAPs.expBoostIapOpt.value, buyCurrencyButtonPressed,
                onPurchaseSuccess,
                adsDisabled:args.adsDisabled, ads: adsInitPart.rewardedAds,
                gameConfig.coins.coinsToGiveForWatchedRewardedAd, args.analytics,
                args.eventStream, args.dialogFactory
              );
            },
            buyBoxButton: buyBoxButton,
            coinsModule: coinsCurrencyModule,
            premiumCurrencyModuleOpt: premiumCurrencyModuleOpt,
            selectedCar: selectedCar
          );
          return new ScreensInitPartFKR(screenInitArgsFkr);
        },
        createPurchasesPart: screensPart =>
          new PurchasesInitPartFKRs(
            new PurchasesInitPartArgs(
              args, gameData.gameIAPs, screensPart
            ), gameConfig, buyCurrencyButtonPressed,
            screensPart.shopScreen,
            coinsCurrencyModule,
            premiumCurrencyModuleOpt
          )
      );
    }

    /// <summary>
    /// Assembles the FKR screens args from values already built in init. carUnlocksController is
    /// wrapped in Some, so the common args always carry one.
    /// </summary>
    static ScreensInitPartFKR.ScreensInitPartArgsFKR createScreensInitPartArgsFkr(
      MainControllerInitArgs args, FKRsGameConfig gameConfig, DataForGameTypeFKR gameData,
      IRxRef<WorldModel> selectedWorld,
      AdsInitPartFKRs ads,
      LazyVal<CarUnlocksController> carUnlocksController,
      FKRsStateModel gameState,
      Option<LevelUpModule.Init> levelUpModule,
      CurrencyModule.LotteryScreenPrefab lotteryScreen,
      DailyRewards dailyRewards,
      Promise<IRxVal<bool>> disableCurrencyViewPlusIconPromise,
      ScreensInitPart.ShopDialog createShopDialog,
      LazyVal<BuyBoxButton.Init> buyBoxButton,
      VirtualCoinsModule.Init coinsModule,
      Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
      IRxRef<Option<CarsSkinModel>> selectedCar
    ) {
      return new ScreensInitPartFKR.ScreensInitPartArgsFKR(new ScreensInitPartArgs(
        args, gameData, selectedWorld, ads, gameConfig,
        carUnlocksController: carUnlocksController.some(),
        true, args.commonArgs.modelsInitPart.allCars,
        args.leaderboardsAchievementsOpt, args.relianceApi, selectedCar
      ),
        gameData, gameConfig, gameState, lotteryScreen, dailyRewards, disableCurrencyViewPlusIconPromise, buyBoxButton,
        createShopDialog,
        levelUpModule, coinsModule, premiumCurrencyModuleOpt
      );
    }
  }
}
