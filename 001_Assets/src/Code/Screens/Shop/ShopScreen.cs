/*
 * Runs the shop screen: it builds the shop dialog through the injected factory, animates the coin
 * or premium-currency balance after a purchase or a rewarded-ad reward, and routes close and back
 * clicks to an optional store-exit interstitial followed by a back event. Init lives with the
 * screen, while each InitEphemeral wraps it for one visit, opening the requested tab and
 * forwarding finished currency animations to an optional after-purchase callback until it is
 * disposed.
 */
using System;
using Assets.Code.Ads;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Init;
using static Assets.Code.Init.ScreensInitPart;
using Assets.Code.Models;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.reliance;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Log = com.beltelor.LORVARELLib.Logger.Log;

namespace Assets.Code.Screens.Shop {
  using com.beltelor.LORVARELLib.Reactive;
  public class ShopScreen : ScreenBehaviour {

    public class Init : DefaultScreen {
      public enum ShopTab : byte {
        Coins, Gems, Boosts
      }

      readonly ShopScreen backing;
      /// <summary>
      /// Pushes once per finished currency animation; exposed read-only, so only animateCurrency
      /// can push.
      /// </summary>
      readonly IObservable<Unit> currencyAnimationCompleted;
      readonly ShopDialogBinding.Init shopDialogInit;
      /// <summary>The completion subscriptions of the animations of this visit, one per animation.</summary>
      readonly DisposableTracker animationSubs = new DisposableTracker();

      public Init(
        ShopScreen backing,
        ShopDialog createShopDialog,
        IObserver<ScreenEvent> eventStream,
        AdsSubsystem subsystem,
        VirtualCoinsModule.Init coinsModule,
        Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt
      ) : base(ScreensEnum.Shop) {
        this.backing = backing;
        var _currencyAnimationCompleted = new Subject<Unit>();
        currencyAnimationCompleted = _currencyAnimationCompleted;
        
        // The purchase callback picks the animation by IAP kind: coins animate the coins module,
        // premium currency the premium module when present, otherwise only an error is logged.
        shopDialogInit = createShopDialog.Invoke(
          this, backing.transform,
          either => either.voidFold(
            coinsIAP => animateCurrency(
              coinsIAP.totalAmount, coinsModule.transferBinding.strict, coinsModule.model
            ),
            premiumCurrencyIAP => {
              if (premiumCurrencyModuleOpt.valueOut(out var premiumCurrencyModule))
                animateCurrency(
                  premiumCurrencyIAP.totalAmount,
                  premiumCurrencyModule.transferBinding.strict,
                  premiumCurrencyModule.model
                );
              else Log.d.error($"Premium currency was bought, but {nameof(premiumCurrencyModuleOpt)} is None");
            }
          )
        );

        // Animates the gap between saved and shown coins, e.g. saved 150 and shown 100 animates
        // 50.
        shopDialogInit.buyCoinsDialogBinding.coinsForRewardedAdCollected.subscribe( backing.gameObject,
          _ => animateCurrency(
            coinsModule.model.savedValue - coinsModule.model.viewValue,
            coinsModule.transferBinding.strict, coinsModule.model
          )
        );

        // The close button and an overriding back button both lead to onClose.
        foreach (var observable in shopDialogInit.closeButtonClick) {
          observable.subscribe(backing.gameObject, _ => onClose());
        }
        foreach (var clickForwarder in shopDialogInit.overridenBackButtonOpt) {
          clickForwarder.onClick.subscribe(backing.gameObject, _ => onClose());
        }

        // The view value is snapped to the saved value once the transfer finishes, so later deltas
        // start from the true balance. Every animation's completion subscription is tracked, so
        // leaving the screen cancels all of them, overlapping ones included.
        void animateCurrency(int amount, CurrencyTransferBinding.Init currencyTransfer, CurrencyModel model) {
          currencyTransfer.animateCurrency(amount).onComplete(f => {
            model.viewValue = model.savedValue;
            f.onCompleteCancellable(animationSubs, _ => _currencyAnimationCompleted.push(F.unit));
          });
        }

        void onClose() {
          // The interstitial is tried only when mediation is available; the back event is pushed
          // either way.
          if (subsystem.reliance.valueOut(out var mediation)) {
            mediation.showInterstitial(InterstitialPlacements.STORE_EXIT);
          }

          eventStream.push(ScreenEventBackClicked.default_);
        }
      }

      /// <summary>
      /// Cancels pending completion pushes; an animation finishing later still snaps the balance
      /// but no longer notifies.
      /// </summary>
      public override void onLeave() {
        animationSubs.Dispose();
        base.onLeave();
      }

      /// <summary>
      /// Per-visit wrapper around the long-lived Init, created with the tab to show.
      /// </summary>
      public class InitEphemeral : ForwardedScreen<Init>, GameUsableScreen, IScreenWithCoinsView {
        readonly DisposableTracker tracker = new DisposableTracker();
        readonly Action runOnDispose;

        public InitEphemeral(Init backing, ShopTab tabToOpen, Action runOnDispose = null, Action afterPurchase = null) : base(backing) {
          this.runOnDispose = runOnDispose;
          
          // Switches the active sub-dialog through the tab subscription in ShopDialogBinding.Init.
          backing.shopDialogInit.openedTab.value = tabToOpen;
          // afterPurchase runs after every finished animation, rewarded-ad coins included, until
          // this wrapper is disposed.
          backing.currencyAnimationCompleted.subscribe(tracker, _ => { afterPurchase?.Invoke(); });
        }

        /// <summary>
        /// The tracker goes first, so afterPurchase cannot fire once runOnDispose runs.
        /// </summary>
        public void Dispose() {
          tracker.Dispose();
          runOnDispose?.Invoke();
        }

        public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);
        public IRxVal<bool> expViewEnabled => RxVal.cached(false);
        /// <summary>
        /// The premium view shows only when the gems dialog binding was built.
        /// </summary>
        public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(backing.shopDialogInit.buyGemsDialogBindingOpt.isSome);
        public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some((IScreenWithCoinsView) this);
      }

      public override GameObject gameObject => backing.gameObject;
      /// <summary>
      /// Default back handling is off when an overriding back button exists, leaving back to that
      /// button.
      /// </summary>
      public override bool backButtonEnabled => shopDialogInit.overridenBackButtonOpt.isNone;
    }
  }
}
