/*
 * Wires the shop's tab buttons to one reactive tab value and builds the coins, gems and
 * experience-boost sub-dialog bindings from the serialized views. The Init constructor first
 * creates each sub-binding, building the gems and boost ones only when both the serialized view
 * and the matching module or IAP are present. It then makes tab clicks write openedTab and
 * subscribes openedTab to switch which sub-dialog is active. These subscriptions share one
 * tracker, so disposing Init drops them.
 */
using System.Collections.Immutable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Experience;
using static Assets.Code.GameType.GameIAPs;
using Assets.Code.Init;
using static Assets.Code.Init.PurchasesInitPartFKRs;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using Log = com.beltelor.LORVARELLib.Logger.Log;

namespace Assets.Code.Screens.Shop {
  public class ShopDialogBinding : MonoBehaviour {
    [SerializeField, NotNull] UnityOptionUIClickForwarder _coinsButton;
    [SerializeField, NotNull] UnityOptionUIClickForwarder _gemsButton;
    [SerializeField, NotNull] UnityOptionUIClickForwarder _boostsButton;
    [SerializeField, NotNull] BuyCoinsDialogBinding _buyCoinsDialogBinding;
    [SerializeField, NotNull] BuyCurrencyDialogBindingOpt _gemsDialogBindingOpt;
    [SerializeField, NotNull] BuyExperienceBoostBindingOpt _buyExpBoostBindingOpt;
    [SerializeField, NotNull] UnityOptionUIClickForwarder closeButtonOpt;
    [SerializeField, NotNull] UnityOptionUIClickForwarder _overridenBackButtonOpt;

    public BuyCoinsDialogBinding buyCoinsDialogBinding { get {
      return _buyCoinsDialogBinding;
    } }

    public BuyCurrencyDialogBindingOpt gemsDialogBindingOpt { get {
      return _gemsDialogBindingOpt;
    } }

    public BuyExperienceBoostBindingOpt buyExpBoostBindingOpt { get {
      return _buyExpBoostBindingOpt;
    } }

    /// <summary>
    /// Runtime side of the shop dialog; disposing it stops its reaction to tab clicks and tab
    /// changes.
    /// </summary>
    public class Init : System.IDisposable {
      /// <summary>
      /// Starts on the coins tab; writing it from outside switches the shown sub-dialog the same
      /// way a tab click does.
      /// </summary>
      public readonly IRxRef<ShopScreen.Init.ShopTab> openedTab = RxRef.a(
        ShopScreen.Init.ShopTab.Coins
      );

      readonly IDisposableTracker tracker = new DisposableTracker();

      public readonly BuyCoinsDialogBinding.Init buyCoinsDialogBinding;
      public readonly Option<BuyCurrencyDialogBinding.Init> buyGemsDialogBindingOpt;
      public readonly Option<IObservable<Unit>> closeButtonClick;
      public readonly Option<UIClickForwarder> overridenBackButtonOpt;

      public Init(
        ShopDialogBinding backing, IScreen<ScreensEnum> screen,
        Future<ITLPSupportedIAB> iabF,
        VirtualCoinsModule.Init coinsModule,
        Option<VirtualPremiumCurrencyModule.Init> premiumCurrencyModuleOpt,
        Option<ExpBoostIAP> expBoostIapOpt,
        Subject<BuyingCurrency> buyCurrencyButtonPressed,
        System.Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess,
        IRxVal<bool> adsDisabled,
        RewardedAds ads,
        FreeCoinsForRewardedAd coinsForRewardedAd,
        LORVARELAnalytics analytics, IObserver<ScreenEvent> eventStream,
        LazyVal<DialogFactory> dialogFactory
      ) {
        // Both optional buttons stay None when the serialized forwarder holds no value, and the
        // screen then subscribes nothing for them.
        closeButtonClick = backing.closeButtonOpt.value.map(_ => _.onClick);
        overridenBackButtonOpt = backing._overridenBackButtonOpt.value;
        buyCoinsDialogBinding = new BuyCoinsDialogBinding.Init(
          backing._buyCoinsDialogBinding, screen, iabF, coinsModule.iaps,
          buyCurrencyButtonPressed, onPurchaseSuccess, adsDisabled, ads, coinsModule.model,
          coinsForRewardedAd, analytics,
          dialogFactory
        );

        // A mismatch is only logged; construction continues.
        if (backing._gemsDialogBindingOpt.value.isSome != premiumCurrencyModuleOpt.isSome)
          Log.d.error(
            $"{nameof(backing._gemsDialogBindingOpt)} option value : {backing._gemsDialogBindingOpt.value}" +
            $" does not match with" +
            $"{nameof(premiumCurrencyModuleOpt)} option value : {premiumCurrencyModuleOpt}"
          );

        // Some only when both options are Some, e.g. a serialized gems view with no premium
        // currency module leaves the gems tab without a binding. The premium IAPs are upcast to
        // the general currency IAP type.
        buyGemsDialogBindingOpt = backing._gemsDialogBindingOpt.value.flatMap(
          b => premiumCurrencyModuleOpt.map(module => new BuyCurrencyDialogBinding.Init(
            b, iabF,
            buyCurrencyButtonPressed,
            onPurchaseSuccess,
            module.model, module.iaps.upcast<VirtualPremiumCurrencyIAP, VirtualCurrencyIAP>().ToImmutableArray(), adsDisabled
          ))
        );

        if (expBoostIapOpt.isSome != backing._buyExpBoostBindingOpt.value.isSome)
          Log.d.error(
            $"{nameof(expBoostIapOpt)} option state does not match {nameof(backing.buyExpBoostBindingOpt)} option state"
          );

        // Kept local and not exposed; only the tab subscription below toggles it.
        var buyExpBoostBindingOpt = backing._buyExpBoostBindingOpt.value.flatMap(
          b => expBoostIapOpt.map(iap => new BuyExperienceBoostBinding.Init(b, iabF, iap, eventStream))
        );

        // Does nothing for a button whose forwarder holds no value; otherwise each click sets the
        // tab, with the subscription owned by tracker.
        void openTabOnClick(
          UnityOptionUIClickForwarder button, ShopScreen.Init.ShopTab tabToOpen
        ) {
          foreach (var forwarder in button.value)
            forwarder.onClick.subscribe(tracker, _ => openedTab.value = tabToOpen);
        }

        openTabOnClick(backing._coinsButton, ShopScreen.Init.ShopTab.Coins);
        openTabOnClick(backing._gemsButton, ShopScreen.Init.ShopTab.Gems);
        openTabOnClick(backing._boostsButton, ShopScreen.Init.ShopTab.Boosts);

        // Each tab change sets the active flag on every present sub-dialog, so only the one
        // matching the tab stays on.
        openedTab.subscribe(tracker, tab => {
          buyCoinsDialogBinding.setDialogActive(tab == ShopScreen.Init.ShopTab.Coins);
          foreach (var b in buyGemsDialogBindingOpt) b.setDialogActive(tab == ShopScreen.Init.ShopTab.Gems);
          foreach (var b in buyExpBoostBindingOpt) b.setActive(tab == ShopScreen.Init.ShopTab.Boosts);

          // Selecting a tab whose binding is None leaves no sub-dialog active; the tab is not
          // reverted.
          if (tab == ShopScreen.Init.ShopTab.Gems && buyGemsDialogBindingOpt.isNone)
            Log.d.error($"Tried to open gemsDialog, but {nameof(buyGemsDialogBindingOpt)} is None");
          if (tab == ShopScreen.Init.ShopTab.Boosts && buyExpBoostBindingOpt.isNone)
            Log.d.error($"Tried to open experienceBoostBinding, but {nameof(buyExpBoostBindingOpt)} is None");
        }
        );
      }
      /// <summary>
      /// Only tracked subscriptions are disposed; the sub-bindings built here are not.
      /// </summary>
      public void Dispose() => tracker.Dispose();
    }
  }
}
