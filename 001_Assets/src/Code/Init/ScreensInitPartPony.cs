using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>The pony flavor's screens: the menu screens and the pony customization screen.</summary>
  public class ScreensInitPartPony : ScreensInitPart {
    public readonly PonyCustomizeScreen.Init ponyCustomizeScreen;

    public ScreensInitPartPony(ScreensInitPartArgs args, PonyCustomizeScreen.Init ponyCustomizeScreen)
      : base(args, F.none<GameObject>()) {
      this.ponyCustomizeScreen = ponyCustomizeScreen;
    }
  }

  public class PurchasesInitPartPony : PurchasesInitPart {
    public readonly ScreensInitPartPony screensPart;

    public PurchasesInitPartPony(PurchasesInitPartArgs args, ScreensInitPartPony screensPart) : base(args) {
      this.screensPart = screensPart;
    }
  }
}
