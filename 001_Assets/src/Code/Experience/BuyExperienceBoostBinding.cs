/*
 * Shows a purchase button and price for an experience boost IAP and reports clicks to the screen
 * as an event. The button stays hidden until the store future completes. It then appears, shows
 * the store price once that resolves, and follows the purchase state to set the bought toggle and
 * show "OWNED". The appear tween and the purchase subscription are tracked by a disposable tracker
 * made from the binding's game object.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.ObroVia.tlpiab;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.LORVARELLib.unity_serialization;
using Assets.Code.GameType;
using static Assets.Code.GameType.GameIAPs;
using Assets.Code.Screens.Events;

namespace Assets.Code.Experience {
  using com.beltelor.LORVARELLib.Reactive;
  public class BuyExperienceBoostBinding : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _buyButton;
    [SerializeField, NotNull] Text _price;
    [SerializeField, NotNull] ToggleBinding _boughtToggle;
    [SerializeField, NotNull] AnimationCurve _appearEase;

    public class Init {
      readonly BuyExperienceBoostBinding backing;
      readonly AnimationCurve appearEase;

      readonly IDisposableTracker dt;
      readonly TweenManager appearTween;

      /// <summary>
      /// Takes the store as a future, so the wiring that depends on it runs only inside onComplete.
      /// </summary>
      public Init(
        BuyExperienceBoostBinding backing,
        Future<ITLPSupportedIAB> iabF,
        ExpBoostIAP iap, IObserver<ScreenEvent> eventStream
      ) {
        this.backing = backing;
        appearEase = backing._appearEase;
        // Hidden first, so the button can't be pressed before the store's state for this IAP is
        // known.
        backing._buyButton.gameObject.SetActive(false);
        dt = backing.gameObject.asDisposableTracker();
        // Builds one scale tween from zero to one over 0.3 seconds, eased by the serialized curve,
        // and keeps it so setActive can replay it.
        appearTween = backing.gameObject.transform
          .tweenScale(Vector3.zero, Vector3.one, new Ease(appearEase.Evaluate), 0.3f)
          .managed();
        dt.track(appearTween);

        iabF.onComplete(iab => {
          backing._buyButton.gameObject.SetActive(true);
          var state = iab.getState(iap);
          var storePrice = state.storePrice;
          storePrice.onComplete(price => backing._price.text = price.displayPrice);
          // When purchased is false the toggle is disabled, but any "OWNED" text already shown is
          // not put back to the price.
          state.isPurchasedBool().subscribe(dt, purchased => {
            backing._boughtToggle.setEnabled(purchased);
            if (purchased) backing._price.text = "OWNED";
          });
        });

        // The click does not buy anything itself; it pushes the shared singleton event so whoever
        // listens on eventStream handles the purchase.
        backing._buyButton.onClick.subscribe(
          backing.gameObject, _ => eventStream.push(ScreenEventBuyExpBoostClicked.instance)
        );
      }

      public void setActive(bool active) {
        backing.gameObject.SetActive(active);

        if (active) {
          // Each activation plays the one 0.3 second scale-up again from zero; dt stops it with
          // the object.
          appearTween.play(reverse: true);
        }
      }
    }
  }

  [Serializable] public class BuyExperienceBoostBindingOpt : UnityOption<BuyExperienceBoostBinding> {}
}
