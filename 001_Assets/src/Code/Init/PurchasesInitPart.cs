using System;
using System.Collections.Immutable;
using Assets.Code.GameType;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>
  /// The purchases that the screens lead to. The no ads purchase is bought when a screen asks for
  /// it, all of the content from the world select screen's banner, shown until it is bought, or a locked world; the
  /// player is told when the store does not sell here or the purchase did not go through.
  /// </summary>
  public class PurchasesInitPart {
    /// <summary>The billing options for the store: the game's public key there, when the build has it.</summary>
    public static TLPIABOptions iabOptions(IAP.Store store) =>
      new TLPIABOptions(
        GeneratedBuildInfo.iapStorePublicKey.fold(
          ImmutableDictionary<string, string>.Empty,
          key => ImmutableDictionary<string, string>.Empty.Add(store.storeKind.ToString(), key)
        )
      );

    protected readonly PurchasesInitPartArgs args;
    protected readonly IDisposableTracker tracker;

    public PurchasesInitPart(PurchasesInitPartArgs args) {
      this.args = args;
      tracker = args.mainArgs.commonArgs.tracker;
      args.mainArgs.eventStream.subscribe(tracker, e => {
        if (e is ScreenEventNoAdsClicked) buy(args.gameIAPs.noAds, _ => {});
      });
      var worldSelect = args.screensPart.worldSelectScreen;
      args.mainArgs.unlockedFeatures.unlockedAllWorldsAndCars.subscribe(tracker, all => worldSelect.buyAllContentActive = !all);
      args.mainArgs.adsDisabled.subscribe(tracker, disabled => { if (disabled) worldSelect.disableNoAds(); });
      worldSelect.buyAllContent.onClick.subscribe(tracker, _ => buy(args.gameIAPs.fullGame, __ => {}));
      worldSelect.worldClick.subscribe(tracker, world => { if (!world.isUnlocked) buy(args.gameIAPs.fullGame, __ => {}); });
    }

    /// <summary>Buys the purchase; onPaid runs once the store says it is paid.</summary>
    protected void buy(IAP iap, Act<IAP> onPaid) {
      foreach (var iab in args.mainArgs.iab) {
        iab.billingSupported.onComplete(supportedOpt => {
          foreach (var supported in supportedOpt) {
            supported.purchase(iap).onComplete(result => result.voidFold(
              error => {
                if (Log.d.isInfo()) Log.d.info($"Purchase of {iap} did not go through: {error}");
                tellPlayer("The purchase did not go through.");
              },
              onPaid
            ));
          }
          if (supportedOpt.isNone) tellPlayer("Purchases are not available on this device.");
        });
        return;
      }
      tellPlayer("Purchases are not available in this game.");
    }

    void tellPlayer(string text) =>
      args.mainArgs.dialogFactory.strict.createShortInfo(text, "OK", ModalDialog.ButtonType.POSITIVE, new Vector2());

    public override string ToString() => GetType().Name;
  }

  public class PurchasesInitPartArgs {
    public readonly MainControllerInitArgs mainArgs;
    public readonly GameIAPs gameIAPs;
    public readonly ScreensInitPart screensPart;

    public PurchasesInitPartArgs(MainControllerInitArgs mainArgs, GameIAPs gameIAPs, ScreensInitPart screensPart) {
      this.mainArgs = mainArgs;
      this.gameIAPs = gameIAPs;
      this.screensPart = screensPart;
    }

    public override string ToString() => $"{nameof(PurchasesInitPartArgs)}({screensPart})";
  }
}
