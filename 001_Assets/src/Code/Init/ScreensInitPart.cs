using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Shop;
using Assets.modules.screen_controller;
using Code.Screens.Forwarded;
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
  /// stream. The screens stay hidden until <see cref="start"/>, which opens the first screen.
  /// While a screen is shown, the menu's background shows if the screen uses it.
  /// </summary>
  public abstract class ScreensInitPart {
    /// <summary>The shop dialog, made on the given parent for the screen that opens it.</summary>
    public delegate ShopDialogBinding.Init ShopDialog(
      IScreen<ScreensEnum> screen, Transform parent, Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess
    );

    /// <summary>The mini games world, made on the given parent: its button and the world.</summary>
    public delegate Tpl<WorldButton.Init, GameUsableScreen> CreateMiniGamesWorldFn(Transform parent);

    protected readonly ScreensInitPartArgs args;
    protected readonly IDisposableTracker tracker;
    Option<ScreenController> _screenController = F.none<ScreenController>();

    protected ScreensInitPart(ScreensInitPartArgs args) {
      this.args = args;
      tracker = args.mainArgs.commonArgs.tracker;
      args.eventStream.subscribe(tracker, onEvent);
    }

    /// <summary>The screen that the game opens on.</summary>
    public abstract GameUsableScreen initialScreen { get; }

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
        args.mainArgs.analytics, initialScreen, args.eventStream, args.mainArgs.ignoreBackPresses
      );
      _screenController = controller.some();
      controller.currentScreen.subscribe(tracker, screen => {
        common.background.gameObject.SetActive(screen.useBackground);
        common.menuTerrain.gameObject.SetActive(screen.useBackground);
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
        case StartScreenBack _:
          if (Log.d.isInfo()) Log.d.info("Back on the start screen: the game quits");
          Application.Quit();
          break;
      }
    }

    protected void changeTo(GameUsableScreen screen) => args.eventStream.push(new ScreenEventChangeToScreen(screen));

    public override string ToString() => $"{GetType().Name}({nameof(initialScreen)}: {initialScreen})";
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
