using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Experience;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The cars game's screens: the start screen, the settings and the world select screen. Play on
  /// the start screen leads to the world select screen, its settings button to the settings, and
  /// back (or the settings' close button) to the screen before. A world picked on the world select
  /// screen becomes the selected world.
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

    public readonly StartScreen.Init startScreen;
    public readonly SettingsScreen.Init settingsScreen;
    public readonly WorldSelectScreen.Init worldSelectScreen;
    /// <summary>The shop screen; None while the build has no shop screen.</summary>
    public readonly Option<GameUsableScreen> shopScreen = F.none<GameUsableScreen>();

    public override GameUsableScreen initialScreen => startScreen;

    public ScreensInitPartFKR(ScreensInitPartArgsFKR fkr) : base(fkr.common) {
      var main = args.mainArgs;
      var common = main.commonArgs;
      var screensParent = main.screens.transform;
      var gameData = fkr.gameData;

      startScreen = new StartScreen.Init(
        gameData.startScreen.prefab.clone(parent: screensParent), main.lorvarelXPromoConfig, gameData.logoUI, gameData.playButton, args.eventStream,
        main.ggPromotion, F.none<StartScreen.Init.CreateMiniGameButton>(), main.unlockedFeatures, main.gpsBinding,
        args.leaderboardsAchievementsOpt, main.analytics, common.modelsInitPart.gamePrefs, main.adsDisabled,
        args.ads.rewardedAds, gameData.settingsButtonPrefab, gameData.aboutButtonPrefabOpt,
        gameData.shopButtonOpt.value, args.enableCoinsView
      );
      settingsScreen = new SettingsScreen.Init(gameData.settingsScreen.prefab.clone(parent: screensParent), main.iab, main.analytics, args.eventStream);
      worldSelectScreen = new WorldSelectScreen.Init(
        gameData.worldSelectScreen.prefab.clone(parent: screensParent), common.modelsInitPart.wModels, common.canvasCamera,
        common.controllerMouseCursor.mouse, F.none<CreateMiniGamesWorldFn>(), common.carMaterialFactory,
        gameData.gamePrefabs.worldSelectButtonPrefab, gameData.gamePrefabs.buyAllBannerPrefab, main.analytics
      );
      foreach (var screen in new GameUsableScreen[] { startScreen, settingsScreen, worldSelectScreen })
        screen.gameObject.SetActive(false);

      startScreen.startClick.subscribe(tracker, _ => changeTo(worldSelectScreen));
      startScreen.settings.gameObject.uiClick().subscribe(tracker, _ => {
        main.analytics.report(new AE_MainMenu(AE_MainMenu.Button.Settings));
        changeTo(settingsScreen);
      });
      worldSelectScreen.worldClick.subscribe(tracker, world => {
        args.selectedWorld.value = world;
        if (Log.d.isInfo()) Log.d.info($"World {world.name} selected; the car select screen is not in this build");
      });
      disableCurrencyViewPlusIconPromise = fkr.disableCurrencyViewPlusIconPromise;
    }

    readonly Promise<IRxVal<bool>> disableCurrencyViewPlusIconPromise;

    /// <summary>On the shop screen the currency views need no button that leads to the shop.</summary>
    protected override void onStart(Screens.ScreenController controller) =>
      disableCurrencyViewPlusIconPromise.complete(controller.currentScreen.map(s => s.screenType == ScreensEnum.Shop));
  }
}
