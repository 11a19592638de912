/*
 * Base binding for the currency shop dialog. Its Init pairs each serialized button with a currency
 * IAP by index and logs an error when the counts differ. Buttons past the end of the IAP list are
 * dropped by collect, and IAPs past the end of the button list are ignored. Once the billing
 * future completes, each paired button's labels are filled and all their clicks are merged into
 * one stream that pushes a BuyingCurrency request to currencyButtonPressed. setDialogActive shows
 * or hides the animated elements and runs a staggered scale-in.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Init;
using Assets.Code.Models;
using JetBrains.Annotations;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.validations;

namespace Assets.Code.Screens.Shop {
  [System.Serializable]
  public class BuyCurrencyDialogBindingOpt : UnityOption<BuyCurrencyDialogBinding> {}

  public class BuyCurrencyDialogBinding : MonoBehaviour {
    [SerializeField, NotNull, NonEmpty]
    protected List<BuyCurrencyButton> _buyCurrencyButtons;
    public int buyCurrencyButtonsCount => _buyCurrencyButtons.Count;
    [SerializeField, NotNull] UnityOptionTransform noAdsInfoOpt;
    [SerializeField, NotNull] AnimationCurve _elementsToAppearEase;

    public class Init : System.IDisposable {
      readonly ImmutableArray<Transform> _elementsToAnimate;
      readonly AnimationCurve elementsToAppearEase;
      /// <summary>
      /// Subclasses override this to add elements. The base list is the buttons in serialized
      /// order, followed by the no-ads info if it is set.
      /// </summary>
      protected virtual ImmutableArray<Transform> elementsToAnimate() => _elementsToAnimate;
      public void Dispose() => tracker.Dispose();
      protected readonly DisposableTracker tracker = new DisposableTracker();

      public Init(
        BuyCurrencyDialogBinding backing,
        Future<ITLPSupportedIAB> iabF,
        Subject<PurchasesInitPartFKRs.BuyingCurrency> currencyButtonPressed,
        System.Action<Either<VirtualCoinsIAP, VirtualPremiumCurrencyIAP>> onPurchaseSuccess,
        [NotNull] CurrencyModel currencyModel,
        [NotNull] ImmutableArray<VirtualCurrencyIAP> currencyIAPs,
        [NotNull] IRxVal<bool> adsDisabled
      ) {
        elementsToAppearEase = backing._elementsToAppearEase;
        _elementsToAnimate = ImmutableArray.CreateRange(
          backing._buyCurrencyButtons
          .Select(button => button.transform)
        );
        // The foreach over the option value adds the info transform only when one is assigned.
        foreach (var noAdsInfoTransform in backing.noAdsInfoOpt.value) _elementsToAnimate = _elementsToAnimate.Add(noAdsInfoTransform);
        if (backing._buyCurrencyButtons.Count != currencyIAPs.Length) {
          Log.d.error($"{nameof(VirtualCurrencyIAP)} count ({currencyIAPs.Length}) should be == " +
            $"to {nameof(BuyCurrencyButton)} count in the {nameof(BuyCurrencyDialogBinding)} " +
            $"({backing._buyCurrencyButtons.Count})!");
        }

        // Buttons are wired only after the IAB future completes; until then their labels are unset
        // and clicks push nothing.
        iabF.onComplete(iab => {
          backing._buyCurrencyButtons
            .collect((currentButton, idx) =>
              currencyIAPs.get(idx).map(iap => {
                setButtonVisual(currentButton, iap, iab, adsDisabled);
                return currentButton.button.onClick.map(_ => iap);
              })
            )
            .joinAll()
            .subscribe(tracker, iap => currencyButtonPressed.push(new PurchasesInitPartFKRs.BuyingCurrency(
              iap, currencyModel, onPurchaseSuccess
            )));
        });
      }

      public void setDialogActive(bool active) {
        var dialogElements = elementsToAnimate();

        foreach (var element in dialogElements) {
          element.gameObject.SetActive(active);
        }
        // Hiding only deactivates the elements. Showing first resets each scale to zero so no
        // element flashes at full size before its tween starts.
        if (!active) return;

        foreach (var element in dialogElements) {
          // Just needed for animation.
          element.localScale = Vector3.zero;
        }
        TweenTimeline.Builder.create()
            .tap(e => {
              for (var i = 0; i < dialogElements.Length; i++) {
                // Each element starts 0.1 s after the previous one and scales over 0.2 s. With
                // five elements, the last starts at 0.4 s and finishes at 0.6 s. The timeline runs
                // on unscaled time.
                e.insert(i * .1f,
                  Tweener.tweenScale(
                    dialogElements[i].transform,
                    Vector3.zero,
                    Vector3.one,
                    new Ease(elementsToAppearEase.Evaluate),
                    time: .2f
                ));
              }
            })
            .build()
          .managed(TweenTime.OnUpdateUnscaled)
          .play(reverse: true);
      }
      static void setButtonVisual(
        BuyCurrencyButton currentButton,
        VirtualCurrencyIAP iap,
        ITLPSupportedIAB iab,
        IRxVal<bool> adsDisabled
      ) {
        // Shows a fallback price from the IAP's cents for this store kind, so 199 cents becomes
        // "1.99". The store's display price replaces it when that future completes.
        currentButton.price.text = $"{iap.price(iab.store.storeKind).cents * .01:F}";
        iab
          .getState(iap)
          .storePrice
          .onComplete(price => currentButton.price.text = price.displayPrice);
        currentButton.amount.text = iap.amount.ToString();

        // The free-extra label is shown only for a positive extra amount and is hidden otherwise.
        var showExtraAmountText = iap.extraAmount > 0;
        currentButton.additionalCurrencyForFree.gameObject.SetActive(showExtraAmountText);
        if (showExtraAmountText)
          currentButton.additionalCurrencyForFree.text = "Free " + iap.extraAmount;

        foreach (var noAdsIcon in currentButton.noAdsIconOpt.value) {
          noAdsIcon.gameObject.SetActive(true);
          // For ads-removing IAPs the icon is hidden once adsDisabled first becomes true; for all
          // other IAPs it is hidden at once.
          if (iap.onPurchaseDisablesAds)
            adsDisabled
              .filter(F.i)
              .toFuture()
              .onComplete(_ => noAdsIcon.gameObject.SetActive(false));
          else {
            noAdsIcon.gameObject.SetActive(false);
          }
        }
      }
    }
  }
}
