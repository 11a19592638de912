using Assets.Code.GameType;
using Assets.Code.Screens;
using Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The pony flavor's screens: the menu screens, the pony customization screen and, for the world
  /// picked last, the pony car select screen that the world leads to.
  /// </summary>
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly PonyCustomizeScreen.Init ponyCustomizeScreen;
    Option<CarSelectScreenBase.Init> carSelect = F.none<CarSelectScreenBase.Init>();

    public ScreensInitPartPony(ScreensInitPartArgs args, PonyCustomizeScreen.Init ponyCustomizeScreen)
      : base(args, F.none<GameObject>()) {
      this.ponyCustomizeScreen = ponyCustomizeScreen;
    }

    protected override void onWorldClick(Models.WorldModel world) {
      foreach (var old in carSelect) {
        old.disposeWorldBoundedScreen();
        Object.Destroy(old.gameObject);
      }
      var main = args.mainArgs;
      var common = main.commonArgs;
      var screen = ((DataForGameTypePony) args.gameData).carSelectScreenPrefab.clone(parent: main.screens.transform)
        .createScreen(
          world, args.gameConfig, args.ads.rewardedAds, main.analytics, args.carUnlocksController,
          common.canvasCamera, common.controllerMouseCursor.mouse, main.ggPromotion,
          main.unlockedFeatures.canBuyCoins, common.carMaterialFactory, args.selectedCar
        );
      screen.gameObject.SetActive(false);
      carSelect = screen.some();
      changeTo(screen);
    }
  }

  public class PurchasesInitPartPony : PurchasesInitPart {
    public readonly ScreensInitPartPony screensPart;

    public PurchasesInitPartPony(PurchasesInitPartArgs args, ScreensInitPartPony screensPart) : base(args) {
      this.screensPart = screensPart;
    }
  }
}
