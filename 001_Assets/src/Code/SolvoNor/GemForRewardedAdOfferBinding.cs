/*
 * Shows a popup card that offers one gem for watching a rewarded ad. Init wires the buttons and a
 * reveal tween to one reactive flag, `_isActive`, which is the only thing that decides visibility.
 * Setting it true activates the object and plays the tween forwards. Setting it false plays the
 * tween backwards and deactivates the object once the tween ends. Clicks on the watch, exit or
 * tint only ever write that flag, apart from granting the gem after a watched ad.
 */
using System;
using Assets.Code.Ads;
using Assets.Code.Currency;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.LORVARELLib.Tween.fun_tween.path;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Unit = com.beltelor.LORVARELLib.Functional.Unit;

namespace Assets.Code.SolvoNor {
  /// <summary>
  /// Holds only the scene references that Init reads; the MonoBehaviour itself has no logic.
  /// </summary>
  public class GemForRewardedAdOfferBinding : MonoBehaviour {
    [SerializeField, NotNull] private UIClickForwarder _watchAdButton;

    [SerializeField, NotNull] private UIClickForwarder _exitButton;

    [SerializeField, NotNull] private Vector3PathBehaviour _path;
    [SerializeField, NotNull] private RectTransform _card;
    [SerializeField, NotNull] private Image _tint;

    public class Init : IDisposable {
      private readonly IDisposableTracker tracker = new DisposableTracker();
      private readonly RewardedPlacement placement;
      /// <summary>
      /// Starts false; tryShow, hide and the button handlers only write it, and the subscription
      /// below turns each change into showing or hiding.
      /// </summary>
      private readonly IRxRef<bool> _isActive = RxRef.a(false);
      public IRxVal<bool> isActive => _isActive;
      private readonly RewardedAds ads;

      public Init(
        GemForRewardedAdOfferBinding backing, RewardedAds ads, string analyticsScreenName,
        VirtualPremiumCurrencyModule.Init gemModule, LazyVal<DialogFactory> dialogFactory
      ) {
        this.ads = ads;
        // Hidden from the start, because only a change of `_isActive` makes the object visible
        // again.
        backing.gameObject.SetActive(false);
        placement = RewardedPlacements.GET_FREE_GEM;

        // Captured once here; the card rotates from 150 degrees less on Z back to this angle.
        var localRotation = backing._card.localRotation.eulerAngles;
        // Three parallel tweens: the card moves along the path and spins for 0.75s, and the tint
        // fades from 0 to its authored alpha in 0.375s. Playing the timeline backwards reverses
        // all three for the hide.
        var tween = TweenTimeline.parallel(
            Tweener.tweenTransformByPath(
              backing._card, 0, 1, backing._path.path, Eases.backOut, 0.75f
            ),
            Tweener.tweenLocalRotation(
              backing._card, localRotation - VectorExts.withZ(Vector3.zero, 150), localRotation,
              Eases.expoOut, 0.75f
            ),
            Tweener.tweenColorAlpha(
              backing._tint, 0, backing._tint.color.a, Eases.quadIn, 0.375f
            )
          ).build().managed();

        // Clicking either the exit button or the tint closes the popup.
        backing._exitButton.onClick.join(backing._tint.uiClick())
         .subscribe(tracker, _ => _isActive.value = false);

        backing._watchAdButton.onClick.subscribe(tracker, __ => {
          // Availability is checked again on click, since it may have changed after tryShow opened
          // the popup.
          if (ads.rewardedAdAvailable(placement).value.isAvailable()) {
            ads.showRewarded(analyticsScreenName, placement)
             .map(_ => _.videoWatched)
             .voidFold(
                () => {
                  dialogFactory.strict.createShortInfo(
                    "No video ad available", "Close", ModalDialog.ButtonType.NEGATIVE
                  );
                  _isActive.value = false;
                },
                future => future.onComplete(watched => {
                    if (watched) {
                      // The currency animation is started and then the stored gem count is raised
                      // by exactly one.
                      gemModule.transferBinding.strict.animateCurrency(1);
                      gemModule.model.value += 1;
                      _isActive.value = false;
                    }
                    else {
                      // The popup closes whether or not the video was watched.
                      _isActive.value = false;
                    }
                  }
                )
              );
          }
          else {
            dialogFactory.strict.createShortInfo(
              "No video ad available", "Close", ModalDialog.ButtonType.NEGATIVE
            );
            _isActive.value = false;
          }
        });

        _isActive.changes().subscribe(
          tracker,
          change => {
            // Only the new value of the change pair is used.
            var (_, active) = change;
            if (active) {
              backing.gameObject.SetActive(true);
              tracker.track(tween.play(forwards: true));
            }
            else {
              tracker.track(tween.play(forwards: false));
              // The object is switched off only after the reverse tween ends, so the closing
              // animation stays visible.
              tween.onEnd.subscribeForOneEvent(
                tracker, _ => backing.gameObject.SetActive(false));
            }
          }
        );
      }

      public void tryShow() {
        // If no ad is available the popup simply stays closed.
        if (ads.rewardedAdAvailable(placement).value.isAvailable())
          _isActive.value = true;
      }

      public void hide() => _isActive.value = false;

      /// <summary>
      /// Releases every subscription and tween play registered on the tracker.
      /// </summary>
      public void Dispose() => tracker.Dispose();
    }
  }
}
