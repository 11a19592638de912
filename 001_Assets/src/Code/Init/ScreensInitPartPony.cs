using Assets.Code.GameType;
using Assets.Code.Screens;
using Code.Screens.Forwarded;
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
      var screen = createCarSelectScreen(((DataForGameTypePony) args.gameData).carSelectScreenPrefab, world);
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
