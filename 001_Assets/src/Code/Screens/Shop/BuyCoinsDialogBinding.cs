/*
 * Adds a button to the coin shop dialog that grants coins after a rewarded video ad. The Init
 * constructor upcasts the coin IAPs to the general currency type and passes them to the base Init,
 * then wires the extra button. A combined stream of the ads-disabled flag and ad availability
 * drives the button's visibility, its enabled state and a looping shake animation. A click either
 * shows the ad or opens an info dialog, and a fully watched video adds coins, saves them to disk,
 * reports analytics and fires coinsForRewardedAdCollected. All subscriptions are tied to the base
 * tracker, which Dispose disposes.
 */
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.Shop;
using Assets.modules.screen_controller;
using JetBrains.Annotations;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Screens.Dialog;
using com.beltelor.ObroVia.Analytics;

namespace Assets.Code.Screens.Shop {
  public class BuyCoinsDialogBinding : BuyCurrencyDialogBinding {
    [SerializeField, NotNull] CurrencyForRewardedAdButtonBinding currencyForRewardedAdButton;

    public new class Init : BuyCurrencyDialogBinding.Init {
      public readonly CurrencyForRewardedAdButtonBinding currencyForRewardedAdButtonBinding;
      readonly Subject<Unit> _coinsForRewardedAdCollected = new Subject<Unit>();
      readonly RewardedPlacement rewardedPlacement = Ads.RewardedPlacements.GET_FREE_COINS_STORE;
      /// <summary>
      /// Appends the rewarded-ad button after the base elements, so setDialogActive also toggles it
      /// and it is the last element in the staggered scale-in.
      /// </summary>
      protected override ImmutableArray<Transform> elementsToAnimate() => base.elementsToAnimate().Add(currencyForRewardedAdButtonBinding.transform);
      public IObservable<Unit> coinsForRewardedAdCollected => _coinsForRewardedAdCollected;

      public Init(
        // common
        [NotNull] BuyCoinsDialogBinding backing,
        [NotNull] IScreen<enums.ScreensEnum> screen,
        [NotNull] Future<ITLPSupportedIAB> iabF,
      // BuyCurrencyDialogBinding.Init
        ImmutableArray<VirtualCoinsIAP> coinsIAPs,
        Subject<PurchasesInitPartFKRs.BuyingCurrency> currencyButtonPressed,
        System.Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess,
        [NotNull] IRxVal<bool> adsDisabled,
      // Init
        [NotNull] RewardedAds ads,
        [NotNull] GameCoinsModel gameCoins,
        [NotNull] FreeCoinsForRewardedAd coinsForRewardedAd,
        [NotNull] LORVARELAnalytics analytics,
        [NotNull] LazyVal<DialogFactory> dialogFactory) : base(backing, iabF, currencyButtonPressed, onPurchaseSuccess, gameCoins, coinsIAPs.upcast<VirtualCoinsIAP, VirtualCurrencyIAP>().ToImmutableArray(), adsDisabled) {
        currencyForRewardedAdButtonBinding = backing.currencyForRewardedAdButton;
        // Both labels get the same amount, read once here; a later change to coinsForRewardedAd
        // does not update the text, but the reward granted below reads the current value.
        backing.currencyForRewardedAdButton.currencyRewardOnEnabled.text =
        backing.currencyForRewardedAdButton.currencyRewardOnDisabled.text = coinsForRewardedAd.value.ToString();

        var getCoinsForRewardedAdButtonAnim = UiAnimationsFkr.createShakeAnimation(backing.currencyForRewardedAdButton.transform, 1, TweenManager.Loop.forever(), 5);
        adsDisabled.zip(
          ads.rewardedAdAvailable(rewardedPlacement),
          F.t
        ).subscribe(tracker, tpl => {
          var (disabled, availability) = tpl;
          // The button is hidden only when ads are disabled or availability is NotAvailable. Any
          // other availability state keeps it visible but toggled off, with the shake stopped.
          backing.currencyForRewardedAdButton.gameObject.SetActive(!disabled && availability != AdAvailability.NotAvailable);
          var active = !disabled && availability == AdAvailability.Available;
          backing.currencyForRewardedAdButton.buttonToggle.setEnabled(active);
          if (active) getCoinsForRewardedAdButtonAnim.play(reverse: true);
          else getCoinsForRewardedAdButtonAnim.stop();
        });
        
        backing.currencyForRewardedAdButton.clickForwarded.onClick
          .map(_ => ads.rewardedAdAvailable(rewardedPlacement).value.isAvailable())
          .subscribe(tracker, adAvailable => {
            if (adAvailable) {
              // The foreach runs over the optional result of showRewarded, so if no ad is shown
              // nothing further happens.
              foreach (var videoWatched in ads.showRewarded(screen.baseScreenName, rewardedPlacement).map(result => result.videoWatched)) {
                videoWatched.onComplete(fullyWatched => {
                  // Coins are granted only when the video was fully watched; a skipped or failed
                  // view gives no reward and no analytics event.
                  if (fullyWatched) {
                    var coinsAmount = coinsForRewardedAd.value;
                    gameCoins.savedValue += coinsAmount;
                    CurrencyModel.saveOnDisk();
                    analytics.report(new AE_Coins(true, coinsAmount, AE_Coins.Action.WatchAd));
                    _coinsForRewardedAdCollected.push(F.unit);
                  }
                });
              }
            }
            else dialogFactory.strict.createShortInfo("No video ad available", "Close", ModalDialog.ButtonType.NEGATIVE);
          });
      }
    }
  }
}
