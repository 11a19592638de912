using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Experience;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.ScreenElements;
using Assets.Code.Screens.Shop;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Assets.Code.Ads;
using Object = UnityEngine.Object;

namespace Assets.Code.Init {
  /// <summary>
  /// The cars game's screens: the menu screens of every flavor, with the start screen's shop button,
  /// the shop screen and the daily rewards screen, which the game opens on while today's reward is
  /// unclaimed and which leads on to the start screen once it is collected. The start screen's shop
  /// button opens the shop on its coins tab, and so does a click on the coins view while its plus is
  /// shown (the gems view opens the gems tab); the shop's close button, or back, returns. The
  /// currency views and the experience view show while the current screen shows them, and hide their button to the shop
  /// while the shop screen is shown. The surprise boxes' button shows on the screens that the game config names.
  /// </summary>
  public class ScreensInitPartFKR : ScreensInitPart {
    public class ScreensInitPartArgsFKR {
      public readonly ScreensInitPartArgs common;
      public readonly DataForGameTypeFKR gameData;
      public readonly FKRsGameConfig gameConfig;
      public readonly FKRsStateModel gameState;
      public readonly CurrencyModule.LotteryScreenPrefab lotteryScreen;
      public readonly DailyRewards dailyRewards;
      /// <summary>Completed by the screens with whether the currency views hide their plus button.</summary>
      public readonly Promise<IRxVal<bool>> disableCurrencyViewPlusIconPromise;
      public readonly LazyVal<BuyBoxButton.Init> buyBoxButton;
      public readonly ShopDialog createShopDialog;
      public readonly Option<LevelUpModule.Init> levelUpModule;
      public readonly VirtualCoinsModule.Init coinsModule;
      public readonly Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt;

      public ScreensInitPartArgsFKR(
        ScreensInitPartArgs common, DataForGameTypeFKR gameData, FKRsGameConfig gameConfig,
        FKRsStateModel gameState, CurrencyModule.LotteryScreenPrefab lotteryScreen, DailyRewards dailyRewards,
        Promise<IRxVal<bool>> disableCurrencyViewPlusIconPromise, LazyVal<BuyBoxButton.Init> buyBoxButton,
        ShopDialog createShopDialog, Option<LevelUpModule.Init> levelUpModule,
        VirtualCoinsModule.Init coinsModule, Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt
      ) {
        this.common = common;
        this.gameData = gameData;
        this.gameConfig = gameConfig;
        this.gameState = gameState;
        this.lotteryScreen = lotteryScreen;
        this.dailyRewards = dailyRewards;
        this.disableCurrencyViewPlusIconPromise = disableCurrencyViewPlusIconPromise;
        this.buyBoxButton = buyBoxButton;
        this.createShopDialog = createShopDialog;
        this.levelUpModule = levelUpModule;
        this.coinsModule = coinsModule;
        this.premiumCurrencyModuleOpt = premiumCurrencyModuleOpt;
      }
    }

    /// <summary>The shop screen, shown on a tab for each visit.</summary>
    public readonly Option<ShopScreen.Init> shopScreen;

    readonly ScreensInitPartArgsFKR fkr;
    /// <summary>The car select screen of the world picked last, while there is one.</summary>
    Option<Tpl<WorldModel, CarSelectScreenBase.Init>> carSelect = F.none<Tpl<WorldModel, CarSelectScreenBase.Init>>();
    /// <summary>The level played (or picked) last, in its world (an extra level on the left).</summary>
    Option<Tpl<WorldModel, Either<ExtraLevelId, LevelModel>>> level = F.none<Tpl<WorldModel, Either<ExtraLevelId, LevelModel>>>();
    /// <summary>The level picked last on a level select panel, in its world: a car's tap plays it.</summary>
    Option<Tpl<WorldModel, Either<ExtraLevelId, LevelModel>>> pickedLevel = F.none<Tpl<WorldModel, Either<ExtraLevelId, LevelModel>>>();
    /// <summary>The level finished screen of the world played last, while there is one.</summary>
    Option<Tpl<WorldModel, LevelFinishedScreenRC.Init>> levelFinished = F.none<Tpl<WorldModel, LevelFinishedScreenRC.Init>>();
    readonly LazyVal<Option<WeaponUpgradeScreen.Init>> weaponUpgrade;

    public ScreensInitPartFKR(ScreensInitPartArgsFKR fkr) : base(fkr.common, fkr.gameData.shopButtonOpt.value, fkr.coinsModule.some()) {
      this.fkr = fkr;
      var analytics = args.mainArgs.analytics;
      fkr.dailyRewards.gameObject.SetActive(false);

      var shopScreenBinding = fkr.gameData.currencyModule.shopScreen.prefab.clone(
        parent: args.mainArgs.screens.transform, setActive: false
      );
      shopScreen = new ShopScreen.Init(
        shopScreenBinding, fkr.createShopDialog, args.eventStream, args.ads.ads, fkr.coinsModule,
        fkr.premiumCurrencyModuleOpt
      ).some();

      var screensParent = args.mainArgs.screens.transform;
      var buyBox = new BuyBoxScreen.Init(
        fkr.gameData.currencyModule.buyBoxScreen.prefab.clone(parent: screensParent), fkr.coinsModule.model,
        fkr.gameConfig.coins.lottery.boxPrice, fkr.gameState.gameFreeBoxes
      );
      var lottery = new LotteryScreen.Init(
        fkr.lotteryScreen.prefab.clone(parent: screensParent), fkr.gameState.gameFreeBoxes,
        args.mainArgs.commonArgs.modelsInitPart.wModels, buyBox
      );
      fkr.buyBoxButton.strict.backing.uiClick().subscribe(tracker, _ => lottery.isActive.value = true);
      // A car won in the boxes joins the cars of the car select that they were opened over.
      lottery.isActive.subscribe(tracker, open => {
        foreach (var t in carSelect)
          if (!open && t._2.gameObject.activeSelf) { t._2.onLeave(); t._2.onEnter(); }
      });

      foreach (var shopButton in startScreen.shopButtonOpt)
        shopButton.uiClick().subscribe(tracker, _ => {
          analytics.report(new AE_MainMenu(AE_MainMenu.Button.Shop));
          openShop(ShopScreen.Init.ShopTab.Coins);
        });
      fkr.coinsModule.view.strict.buyClick.subscribe(tracker, _ => {
        analytics.report(new AE_MainMenu(AE_MainMenu.Button.CoinsView));
        openShop(ShopScreen.Init.ShopTab.Coins);
      });
      foreach (var premium in fkr.premiumCurrencyModuleOpt)
        premium.view.strict.buyClick.subscribe(tracker, _ => {
          analytics.report(new AE_MainMenu(AE_MainMenu.Button.PremiumCurrencyView));
          openShop(ShopScreen.Init.ShopTab.Gems);
        });

      foreach (var world in args.mainArgs.commonArgs.modelsInitPart.wModels)
        world.levelPicked.subscribe(tracker, picked => {
          level = pickedLevel = F.t(world, picked).some();
          foreach (var car in args.selectedCar.value)
            if (world.carsSkinModels.a.Contains(car)) play(world, picked, car);
        });
      weaponUpgrade = F.lazy(() => {
        foreach (var data in args.mainArgs.commonArgs.modelsInitPart.weaponData)
        foreach (var gems in fkr.premiumCurrencyModuleOpt)
        foreach (var levelUp in fkr.levelUpModule)
          if (levelUp is SolvoNorLevelUpModule.Init solvoNor)
            return new WeaponUpgradeScreen.Init(
              data.weaponUpgradeScreen.clone(parent: args.mainArgs.screens.transform, setActive: false), data.weapons,
              solvoNor, gems, args.mainArgs.dialogFactory, args.mainArgs.commonArgs.carMaterialFactory, args.eventStream,
              args.ads.rewardedAds
            ).some();
        return F.none<WeaponUpgradeScreen.Init>();
      });
    }

    /// <summary>
    /// The level played ended: its world's level finished screen shows the result. Next picks the
    /// level after it, else leads to world select (or opens the screen the finished screen names),
    /// replay picks it again and home leads to the start screen.
    /// </summary>
    void showLevelFinished(System.Action<LevelFinishedScreenRC.Init, Either<ExtraLevelId, LevelId>, global::Code.GamePrefs, RaceEventData> prepare) {
      foreach (var (world, played) in level) {
        if (!levelFinished.exists(t => t._1 == world)) {
          foreach (var old in levelFinished) {
            old._2.disposeWorldBoundedScreen();
            Object.Destroy(old._2.gameObject);
          }
          levelFinished = F.t(world, createLevelFinishedScreen(world)).some();
        }
        foreach (var t in levelFinished) {
          var car = args.selectedCar.value.fold("", c => c.binding.uniqueIdentifier);
          prepare(t._2, played.mapRight(l => l.id), args.mainArgs.commonArgs.modelsInitPart.gamePrefs,
            new RaceEventData(world.name, played.fold(extra => extra.prefKey, l => l.name), car));
          changeTo(t._2);
        }
      }
    }

    LevelFinishedScreenRC.Init createLevelFinishedScreen(WorldModel world) {
      var main = args.mainArgs;
      var screenPrefab = world.binding.solvoNor ? fkr.gameData.solvoNorLevelFinishedScreen : fkr.gameData.levelFinishedScreen;
      var screen = (LevelFinishedScreenRC.Init) screenPrefab.prefab.clone(parent: main.screens.transform)
        .createScreen(
          args.eventStream, world, args.gameConfig, main.gameConfigCommon, main.analytics, F.none<SoundInfo>(),
          args.ads.rewardedAds, main.commonArgs.carMaterialFactory, fkr.gameData.freeCoinsPopup.some(), fkr.levelUpModule,
          fkr.coinsModule.some(), fkr.premiumCurrencyModuleOpt, F.none<System.Fn<Future<Unit>>>()
        );
      screen.gameObject.SetActive(false);
      void pick(Either<ExtraLevelId, LevelModel> next) {
        foreach (var ads in args.ads.ads.reliance) ads.showInterstitial(InterstitialPlacements.LEVEL_FINISH);
        if (Log.d.isInfo()) Log.d.info($"{next} of {world} picked");
        next.voidFold(world.pickExtraLevel, l => l.pick());
      }
      // With no level after the one played (a world's last level, an extra level), next leads to world select.
      screen.next.subscribe(screen.gameObject, goTo => {
        if (goTo.contains(ScreensEnum.WeaponsUpgrade)) openWeaponUpgrade();
        else foreach (var t in level)
          t._2.rightValue.flatMap(played => world.levels.get(played.id.value + 1))
            .voidFold(() => changeTo(worldSelectScreen), next => pick(next));
      });
      screen.replay.subscribe(screen.gameObject, _ => { foreach (var t in level) pick(t._2); });
      screen.home.subscribe(screen.gameObject, _ => changeTo(startScreen));
      return screen;
    }

    /// <summary>The weapon upgrade screen for the selected car; its play picks the world's first level not done.</summary>
    void openWeaponUpgrade() {
      foreach (var upgrade in weaponUpgrade.strict)
        foreach (var car in args.selectedCar.value)
          changeTo(new WeaponUpgradeScreen.Init.Refresh(upgrade, car, () => {
            foreach (var t in level)
              foreach (var next in t._1.levels.get(System.Math.Min(t._1.levelsCompleted.value, t._1.levels.Length - 1))) next.pick();
          }));
    }

    protected override void onEvent(ScreenEvent e) {
      base.onEvent(e);
      switch (e) {
        case ScreenEventFinishedSolvoNorLevel finished:
          var expBoostIsBought = fkr.gameData.gameIAPs.expBoostIapOpt.value.fold(
            RxVal.cached(false), boost => args.mainArgs.iab.fold(RxVal.cached(false), iab => iab.getState(boost).isPurchasedBool())
          );
          showLevelFinished((screen, id, gamePrefs, race) => {
            if (screen is LevelFinishedScreenSolvoNor.Init solvoNor)
              solvoNor.prepareForShowing(id, finished.levelData, gamePrefs, race, expBoostIsBought, args.mainArgs.commonArgs.modelsInitPart.weaponData);
            else screen.prepareForShowing(id, finished.levelData.rcData, gamePrefs, race);
          });
          break;
        case ScreenEventOpenUpgradeScreen _:
          openWeaponUpgrade();
          break;
        case ScreenEventNeedMorePremiumCurrency _:
          openShop(ShopScreen.Init.ShopTab.Gems);
          break;
      }
    }

    /// <summary>
    /// A world leads to its car select screen. The screen is made for one world and kept while that
    /// world is picked again; picking another world tears it down and makes that world's.
    /// </summary>
    protected override void onWorldClick(WorldModel world) {
      if (!carSelect.exists(t => t._1 == world)) {
        foreach (var old in carSelect) {
          old._2.disposeWorldBoundedScreen();
          Object.Destroy(old._2.gameObject);
        }
        carSelect = F.t(world, createCarSelectScreen(world)).some();
      }
      foreach (var t in carSelect) changeTo(t._2);
    }

    CarSelectScreenBase.Init createCarSelectScreen(WorldModel world) {
      var main = args.mainArgs;
      var screen = world.binding.solvoNor
        ? (CarSelectScreenBase.Init) createSolvoNorCarSelectScreen(world) : createCarSelectScreenWithUnlocks(world);
      foreach (var element in screen.gameObject.GetComponentsInChildren<IWorldBoundedScreenElement>(true)) element.init(world);
      // A tapped car is the selected car, and plays the level picked in the world, else its next level.
      screen.carClick.subscribe(screen.gameObject, car => {
        args.selectedCar.value = car.some();
        main.analytics.report(new AE_CarSelected(car.binding.uniqueIdentifier));
        play(world, pickedLevel.exists(t => t._1 == world) ? pickedLevel.get._2 : world.levels[System.Math.Min(world.levelsCompleted.value, world.levels.Length - 1)], car);
      });
      return screen;
    }

    CarSelectScreen.Init createCarSelectScreenWithUnlocks(WorldModel world) {
      var screen = (CarSelectScreen.Init) createCarSelectScreen(fkr.gameData.carSelectScreen.prefab, world);
      var unlocks = screen.carUnlocksData;
      unlocks.unlockCarWithCoins.subscribe(screen.gameObject, car => {
        var coins = fkr.coinsModule.model;
        var price = unlocks.price;
        if (coins.savedValue < price) unlocks.notEnoughCoins(car);
        else {
          coins.value -= price;
          CurrencyModel.saveOnDisk();
          unlocks.unlockedWithCoins(car, price);
        }
      });
      return screen;
    }

    /// <summary>
    /// A SolvoNor world's car select: a locked car is bought for the price that its popup shows, and
    /// coins short of it open the shop's coins.
    /// </summary>
    CarSelectScreenSolvonor.Init createSolvoNorCarSelectScreen(WorldModel world) {
      var screen = (CarSelectScreenSolvonor.Init) createCarSelectScreen(fkr.gameData.solvoNorCarSelectScreen.prefab, world);
      screen.unlockCarWithCoins.subscribe(screen.gameObject, car => {
        var coins = fkr.coinsModule.model;
        var price = (int) fkr.gameConfig.carSelectCfg.newCarUnlockingModel.carUnlockPriceRange.from;
        if (coins.savedValue < price) openShop(ShopScreen.Init.ShopTab.Coins);
        else {
          coins.value -= price;
          CurrencyModel.saveOnDisk();
          car.unlockPermanently();
          screen.carUnlockedSound.playIfSet();
        }
      });
      return screen;
    }

    /// <summary>
    /// The level played with the car (an extra level by the runner hero) on a play screen of its
    /// own. Its end shows the level finished screen (a SolvoNor world's through the finished SolvoNor
    /// level event, with the level's gems collected, each added to the gems when collected), home
    /// leads to the start screen and a restart plays the level again.
    /// </summary>
    void play(WorldModel world, Either<ExtraLevelId, LevelModel> played, CarsSkinModel car) {
      var main = args.mainArgs;
      level = F.t(world, played).some();
      var screenPrefab = world.binding.solvoNor ? fkr.gameData.solvoNorPlayScreen : fkr.gameData.playScreen;
      var screen = new PlayScreen.Init(
        screenPrefab.prefab.clone(parent: main.screens.transform, setActive: false), world, played.mapRight(l => l.id), car,
        args.ads.rewardedAds, main.dialogFactory.strict, main.commonArgs.modelsInitPart.weaponData
      );
      screen.home.subscribe(screen.gameObject, _ => changeTo(startScreen));
      screen.restart.subscribe(screen.gameObject, _ => play(world, played, car));
      var gemsCollected = 0u;
      screen.gemCollected.subscribe(screen.gameObject, _ => {
        gemsCollected++;
        foreach (var gems in fkr.premiumCurrencyModuleOpt) gems.model.value++;
      });
      screen.levelFinished.subscribe(screen.gameObject, data => {
        if (world.binding.solvoNor)
          args.eventStream.push(new ScreenEventFinishedSolvoNorLevel(new LevelCompletedSolvonorData(data, gemsCollected, played.isLeft)));
        else showLevelFinished((finished, id, gamePrefs, race) => finished.prepareForShowing(id, data, gamePrefs, race));
      });
      changeTo(screen);
    }

    void openShop(ShopScreen.Init.ShopTab tab) {
      foreach (var shop in shopScreen) changeTo(new ShopScreen.Init.InitEphemeral(shop, tab));
    }

    protected override GameUsableScreen initialScreen() =>
      fkr.gameState.dailyRewardsModel.rewardAvailable
        ? createDailyRewards().updateForChangeScreen(startScreen)
        : startScreen;

    DailyRewards.Init createDailyRewards() {
      var main = args.mainArgs;
      return new DailyRewards.Init(
        fkr.dailyRewards, fkr.gameState, fkr.coinsModule.view.strict, fkr.coinsModule.model,
        fkr.buyBoxButton.strict, fkr.coinsModule.collectSound, args.eventStream, F.none<SoundInfo>(),
        fkr.coinsModule.pool, args.ads.rewardedAds, fkr.gameData.freeCoinsPopup,
        main.commonArgs.modelsInitPart.wModels, main.analytics, fkr.gameData.dailyCarRewardEnabled
      );
    }

    protected override void onStart(Screens.ScreenController controller) {
      IRxVal<bool> viewEnabled(System.Fn<IScreenWithCoinsView, IRxVal<bool>> enabled) =>
        controller.currentScreen.flatMap(s => s.asScreenWithCoinsView.fold(RxVal.cached(false), enabled));
      viewEnabled(s => s.coinsViewEnabled).subscribe(tracker, on => fkr.coinsModule.view.strict.isActive.value = on);
      foreach (var premium in fkr.premiumCurrencyModuleOpt)
        viewEnabled(s => s.premiumCurrencyViewEnabled).subscribe(tracker, on => premium.view.strict.isActive.value = on);
      foreach (var levelUp in fkr.levelUpModule) viewEnabled(s => s.expViewEnabled).subscribe(tracker, levelUp.setExpBindingActive);
      controller.currentScreen.subscribe(tracker, s =>
        fkr.buyBoxButton.strict.isActive.value = fkr.gameConfig.coins.screensToShowBuyBox.Contains(s.screenType)
      );
      // On the shop screen the currency views need no button that leads to the shop.
      fkr.disableCurrencyViewPlusIconPromise.complete(controller.currentScreen.map(s => s.screenType == ScreensEnum.Shop));
    }
  }
}
