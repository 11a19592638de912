using System;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Shop;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init {
  /// <summary>
  /// The cars game's purchases: besides no ads, the settings screen's no ads button buys it, and
  /// the currency packs that the shop's buttons ask for are bought and added to the player's coins
  /// or gems.
  /// </summary>
  public class PurchasesInitPartFKRs : PurchasesInitPart {
    /// <summary>A currency pack that the player asked to buy, the model it adds to and what to do after.</summary>
    public sealed class BuyingCurrency {
      public readonly VirtualCurrencyIAP iap;
      public readonly CurrencyModel currencyModel;
      public readonly Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess;

      public BuyingCurrency(
        VirtualCurrencyIAP iap, CurrencyModel currencyModel,
        Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess
      ) {
        this.iap = iap;
        this.currencyModel = currencyModel;
        this.onPurchaseSuccess = onPurchaseSuccess;
      }

      public override string ToString() => $"{nameof(BuyingCurrency)}({iap})";
    }

    public readonly Option<ShopScreen.Init> shopScreen;

    public PurchasesInitPartFKRs(
      PurchasesInitPartArgs args, FKRsGameConfig gameConfig, Subject<BuyingCurrency> buyCurrencyButtonPressed,
      Option<ShopScreen.Init> shopScreen, VirtualCoinsModule.Init coinsModule,
      Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt
    ) : base(args) {
      this.shopScreen = shopScreen;
      foreach (var screens in F.opt(args.screensPart as ScreensInitPartFKR))
        screens.settingsScreen.noAds.onClick.subscribe(tracker, _ => buy(args.gameIAPs.noAds, __ => {}));
      // Once paid, the store's state of the boost doubles the experience of the levels that follow.
      args.mainArgs.eventStream.subscribe(tracker, e => {
        if (e is ScreenEventBuyExpBoostClicked) foreach (var boost in args.gameIAPs.expBoostIapOpt.value) buy(boost, _ => {});
      });

      buyCurrencyButtonPressed.subscribe(tracker, buying => buy(buying.iap, __ => {
        buying.currencyModel.value += buying.iap.totalAmount;
        switch (buying.iap) {
          case VirtualCoinsIAP coins:
            buying.onPurchaseSuccess(Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>.Left(coins));
            break;
          case VirtualPremiumCurrencyIAP premium:
            buying.onPurchaseSuccess(Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>.Right(premium));
            break;
        }
      }));
    }
  }
}
