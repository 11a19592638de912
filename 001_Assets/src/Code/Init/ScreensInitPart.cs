using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.MiniGames;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Shop;
using Assets.modules.screen_controller;
using Code.Screens.Forwarded;
using Code.Screens.MiniGames;
using Assets.Code.Currency;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.reliance;
using com.beltelor.u3d_gps_bridge;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.dispose;
using UnityEngine;
using ScreenController = Assets.Code.Screens.ScreenController;

namespace Assets.Code.Init {
  /// <summary>
  /// The screens of a flavor, made at the start and joined to the screen controller and the event
  /// stream: the menu screens of every flavor are the start screen, the settings and the world
  /// select screen. Play on the start screen leads to the world select screen, its settings button
  /// to the settings, and back (or the settings' close button) to the screen before; an unlocked world picked
  /// on the world select screen becomes the selected world. The screens stay hidden until
  /// <see cref="start"/>, which opens the first screen (the start screen, unless a flavor opens on
  /// another). While a screen is shown, the menu's background shows if the screen uses it, and the
  /// on-screen back button if the screen has it; the back button's click goes back.
  /// </summary>
  public class ScreensInitPart {
    /// <summary>The shop dialog, made on the given parent for the screen that opens it.</summary>
    public delegate ShopDialogBinding.Init ShopDialog(
      IScreen<ScreensEnum> screen, Transform parent, Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess
    );

    /// <summary>The mini games world, made on the given parent: its button and the world.</summary>
    public delegate Tpl<MiniGamesWorldButton, GameUsableScreen> CreateMiniGamesWorldFn(Transform parent);

    protected readonly ScreensInitPartArgs args;
    protected readonly IDisposableTracker tracker;
    Option<ScreenController> _screenController = F.none<ScreenController>();

    public readonly StartScreen.Init startScreen;
    public readonly SettingsScreen.Init settingsScreen;
    public readonly WorldSelectScreen.Init worldSelectScreen;
    public readonly AboutScreen.Init aboutScreen;
    /// <summary>The on-screen back button, over the screens.</summary>
    public readonly RectTransform backButton;

    /// <param name="shopButtonPrefabOpt">The start screen's button to the shop, in a flavor with a shop.</param>
    /// <param name="miniGamesCoins">The coins that the mini games reward, in a flavor with coins.</param>
    public ScreensInitPart(
      ScreensInitPartArgs args, Option<GameObject> shopButtonPrefabOpt,
      Option<VirtualCoinsModule.Init> miniGamesCoins = default
    ) {
      this.args = args;
      var main = args.mainArgs;
      var common = main.commonArgs;
      var gameData = args.gameData;
      var screensParent = main.screens.transform;
      tracker = common.tracker;
      args.eventStream.subscribe(tracker, onEvent);
      var miniGames = this.miniGames(miniGamesCoins);

      startScreen = new StartScreen.Init(
        gameData.startScreen.prefab.clone(parent: screensParent), main.lorvarelXPromoConfig, gameData.logoUI,
        gameData.playButton, args.eventStream, main.ggPromotion, miniGamesStartButton(miniGames),
        main.unlockedFeatures, main.gpsBinding, args.leaderboardsAchievementsOpt, main.analytics,
        common.modelsInitPart.gamePrefs, main.adsDisabled, args.ads.rewardedAds, gameData.settingsButtonPrefab,
        gameData.aboutButtonPrefabOpt, shopButtonPrefabOpt, args.enableCoinsView
      );
      settingsScreen = new SettingsScreen.Init(
        gameData.settingsScreen.prefab.clone(parent: screensParent), main.iab, main.analytics, args.eventStream
      );
      worldSelectScreen = new WorldSelectScreen.Init(
        gameData.worldSelectScreen.prefab.clone(parent: screensParent), common.modelsInitPart.wModels,
        common.canvasCamera, common.controllerMouseCursor.mouse, miniGamesWorld(miniGames),
        common.carMaterialFactory, gameData.gamePrefabs.worldSelectButtonPrefab,
        gameData.gamePrefabs.buyAllBannerPrefab, main.analytics
      );
      aboutScreen = new AboutScreenWelvetec.Init(
        gameData.aboutScreen.prefab.clone(parent: screensParent), args.eventStream, F.none<Sprite>()
      );
      foreach (var screen in new GameUsableScreen[] { startScreen, settingsScreen, worldSelectScreen, aboutScreen })
        screen.gameObject.SetActive(false);
      backButton = gameData.gamePrefabs.backButton.clone(parent: screensParent, setActive: false);
      backButton.uiClick().subscribe(tracker, _ => args.eventStream.push(ScreenEventBackClicked.default_));

      startScreen.startClick.subscribe(tracker, _ => changeTo(worldSelectScreen));
      startScreen.settings.gameObject.uiClick().subscribe(tracker, _ => {
        main.analytics.report(new AE_MainMenu(AE_MainMenu.Button.Settings));
        changeTo(settingsScreen);
      });
      worldSelectScreen.worldClick.subscribe(tracker, world => {
        if (!world.isUnlocked) return;
        args.selectedWorld.value = world;
        onWorldClick(world);
      });
    }

    /// <summary>
    /// The mini games screen, made when first shown, with the data and config of the flavor's mini
    /// games, in a flavor that has them.
    /// </summary>
    Option<Tpl<MiniGamesData, MiniGamesCfg, LazyVal<MiniGamesScreen.Init>>> miniGames(Option<VirtualCoinsModule.Init> coins) {
      var main = args.mainArgs;
      var common = main.commonArgs;
      return args.gameData.miniGamesData.zip(args.gameConfig.miniGames).map(t => F.t(t._1, t._2, F.lazy(() =>
        new MiniGamesScreen.Init(
          t._1.screenPrefab.clone(parent: main.screens.transform, setActive: false), args.eventStream,
          common.modelsInitPart.wModels, new LoadingCoverBinding.Init(main.loadingCoverBinding),
          args.ads.bannerIsShowing, common.carMaterialFactory, main.analytics,
          coins.map(c => new MiniGameWithCoinsReward.MiniGameCoinsParams(c, t._2.coinsForWinning)), t._2,
          args.ads.rewardedAds, main.dialogFactory
        )
      )));
    }

    /// <summary>The start screen's button to the mini games, small or large as their config says.</summary>
    Option<StartScreen.Init.CreateMiniGameButton> miniGamesStartButton(
      Option<Tpl<MiniGamesData, MiniGamesCfg, LazyVal<MiniGamesScreen.Init>>> miniGames
    ) => miniGames
      .filter(t => t._2.miniGamesButtonType.showStartScreenSmallButton() || t._2.miniGamesButtonType.showStartScreenLargeButton())
      .map(t => (StartScreen.Init.CreateMiniGameButton) ((small, large) => {
        var isLarge = t._2.miniGamesButtonType.showStartScreenLargeButton();
        var button = (isLarge ? t._1.buttonPrefabLarge : t._1.buttonPrefabSmall).clone(parent: isLarge ? large : small);
        button.onClick.subscribe(tracker, _ => {
          args.mainArgs.analytics.report(new AE_MainMenu(AE_MainMenu.Button.MiniGames));
          changeTo(t._3.strict);
        });
        return (RectTransform) button.transform;
      }));

    /// <summary>
    /// The mini games world, when the flavor has mini games and their config shows them on the world
    /// select screen: its button opens the mini games screen.
    /// </summary>
    Option<CreateMiniGamesWorldFn> miniGamesWorld(Option<Tpl<MiniGamesData, MiniGamesCfg, LazyVal<MiniGamesScreen.Init>>> miniGames) =>
      miniGames
        .filter(t => t._2.miniGamesButtonType.showInWorldSelect())
        .map(t => (CreateMiniGamesWorldFn) (parent => {
          var button = t._1.buttonPrefabWorld.clone(parent: parent);
          button.clickForwarder.onClick.subscribe(tracker, _ => {
            args.mainArgs.analytics.report(new AE_WorldSelection(AE_WorldSelection.Button.MiniGames, F.none<string>()));
            changeTo(t._3.strict);
          });
          return F.t(button, (GameUsableScreen) t._3.strict);
        }));

    /// <summary>Where a world picked on the world select screen leads: a flavor's screen of that world.</summary>
    protected virtual void onWorldClick(WorldModel world) {
      if (Log.d.isInfo()) Log.d.info($"World {world.name} selected; this flavor has no screen for it");
    }

    /// <summary>The flavor's car select screen of the world, hidden.</summary>
    protected CarSelectScreenBase.Init createCarSelectScreen(CarSelectScreenBase prefab, WorldModel world) {
      var main = args.mainArgs;
      var common = main.commonArgs;
      var screen = prefab.clone(parent: main.screens.transform).createScreen(
        world, args.gameConfig, args.ads.rewardedAds, main.analytics, args.carUnlocksController,
        common.canvasCamera, common.controllerMouseCursor.mouse, main.ggPromotion,
        main.unlockedFeatures.canBuyCoins, common.carMaterialFactory, args.selectedCar
      );
      screen.gameObject.SetActive(false);
      return screen;
    }

    /// <summary>The screen that the game opens on, asked once by <see cref="start"/>.</summary>
    protected virtual GameUsableScreen initialScreen() => startScreen;

    /// <summary>Some once the screens have started.</summary>
    public Option<ScreenController> screenController => _screenController;

    public CurrentScreenInfo currentScreenInfo =>
      new CurrentScreenInfo(
        _screenController.fold(nameof(ScreensInitPart), c => c.currentScreen.value.baseScreenName),
        F.none<string>()
      );

    /// <summary>Opens the first screen; the later calls do nothing.</summary>
    public void start() {
      if (_screenController.isSome) return;
      var common = args.mainArgs.commonArgs;
      var controller = new ScreenController(
        args.mainArgs.analytics, initialScreen(), args.eventStream, args.mainArgs.ignoreBackPresses
      );
      _screenController = controller.some();
      controller.currentScreen.subscribe(tracker, screen => {
        common.background.gameObject.SetActive(screen.useBackground);
        common.menuTerrain.gameObject.SetActive(screen.useBackground);
        backButton.gameObject.SetActive(screen.backButtonEnabled);
      });
      onStart(controller);
    }

    protected virtual void onStart(ScreenController controller) {}

    /// <summary>The events that lead out of the screens themselves; a change of screen or a back click goes to the screen controller.</summary>
    protected virtual void onEvent(ScreenEvent e) {
      switch (e) {
        case ScreenEventOpenUrl openUrl:
          StartScreen.openUrl(openUrl.url, args.mainArgs.analytics);
          break;
        case ScreenEventAboutButtonClick _:
          changeTo(aboutScreen);
          break;
        case StartScreenBack _:
          if (Log.d.isInfo()) Log.d.info("Back on the start screen: the game quits");
          Application.Quit();
          break;
      }
    }

    protected void changeTo(GameUsableScreen screen) => args.eventStream.push(new ScreenEventChangeToScreen(screen));

    public override string ToString() => $"{GetType().Name}({nameof(startScreen)}: {startScreen})";
  }

  /// <summary>What every flavor's screens are made from.</summary>
  public class ScreensInitPartArgs {
    public readonly MainControllerInitArgs mainArgs;
    public readonly DataForGameType gameData;
    /// <summary>The world the player picked last on the world select screen.</summary>
    public readonly IRxRef<WorldModel> selectedWorld;
    public readonly AdsInitPart ads;
    public readonly IGameSpecificConfig gameConfig;
    public readonly Option<LazyVal<CarUnlocksController>> carUnlocksController;
    /// <summary>The menu screens show the player's coins.</summary>
    public readonly bool enableCoinsView;
    public readonly AllCarsModel allCars;
    public readonly Option<LeaderboardsAchievements> leaderboardsAchievementsOpt;
    public readonly IRelianceAPI relianceApi;
    public readonly IRxRef<Option<CarsSkinModel>> selectedCar;

    public ScreensInitPartArgs(
      MainControllerInitArgs mainArgs, DataForGameType gameData, IRxRef<WorldModel> selectedWorld,
      AdsInitPart ads, IGameSpecificConfig gameConfig,
      Option<LazyVal<CarUnlocksController>> carUnlocksController, bool enableCoinsView,
      AllCarsModel allCars, Option<LeaderboardsAchievements> leaderboardsAchievementsOpt,
      IRelianceAPI relianceApi, IRxRef<Option<CarsSkinModel>> selectedCar
    ) {
      this.mainArgs = mainArgs;
      this.gameData = gameData;
      this.selectedWorld = selectedWorld;
      this.ads = ads;
      this.gameConfig = gameConfig;
      this.carUnlocksController = carUnlocksController;
      this.enableCoinsView = enableCoinsView;
      this.allCars = allCars;
      this.leaderboardsAchievementsOpt = leaderboardsAchievementsOpt;
      this.relianceApi = relianceApi;
      this.selectedCar = selectedCar;
    }

    public Subject<ScreenEvent> eventStream => mainArgs.eventStream;

    public override string ToString() => $"{nameof(ScreensInitPartArgs)}({gameData}, {nameof(selectedWorld)}: {selectedWorld.value})";
  }
}
