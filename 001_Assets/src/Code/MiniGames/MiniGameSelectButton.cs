/*
 * Wires a mini-game button so that it shows a shaking lock image while a rewarded ad is required.
 * When clicks are enabled, a click either runs the game directly or first goes through a rewarded
 * ad. Both subscriptions and the shake animation are tracked by the given disposable tracker. When
 * no ad can be shown, the button opens a short info dialog instead of running the game.
 */
using System;
using AdvancedInspector;
using Assets.Code.Ads;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using UnityEngine;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.AdNetworks;
using JetBrains.Annotations;

namespace Assets.Code.MiniGames {
  public class MiniGameSelectButton : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder _button;
    [SerializeField, NotNull] GameObject _lockedImage;

    public class Init {
      public Init(
        MiniGameSelectButton backing, IRxVal<bool> onClickEnabled, 
        IDisposableTracker dt, IRxVal<bool> requiresRewardedAd, 
        Action run, RewardedAds ads, string analyticsScreenName, LazyVal<DialogFactory> dialogFactory
      ) {
        var onClick = backing._button.onClick;
        // The random term gives each button its own shake timing.
        var animation = UiAnimationsFkr.createShakeAnimation(
          backing._lockedImage.transform, Rng.now.nextFloat() + 1, 
          TweenManager.Loop.forever(), 5
        );
        // Ties the looping animation's lifetime to the tracker.
        dt.track(animation);
        // Shake and lock image are toggled together on each requirement value.
        requiresRewardedAd.subscribe(dt, requires => {
            if (requires) animation.play();
            else animation.stop();
            backing._lockedImage.gameObject.SetActive(requires);
          }
        );
        onClick
        .filter(_ => onClickEnabled.value)
        .subscribe(dt, _ => {
            // The requirement is read at click time, so a button that has since been unlocked runs
            // directly.
            if (!requiresRewardedAd.value) run();
            else {
              var placement = RewardedPlacements.MINI_GAME;
              switch (ads.rewardedAdAvailable(placement).value) {
                case AdAvailability.Available:
                  var adResult = ads.showRewarded(analyticsScreenName, placement);
                  // If showRewarded gives no result, the game counts as unlocked; otherwise it
                  // runs only when the video was watched.
                  var watched = adResult.map(result => result.videoWatched).getOrElse(true.successfulF());
                  watched.onComplete(unlocked => {
                    if (unlocked) run();
                  });
                  break;
                // No ad to show, so the player is told to check the connection.
                case AdAvailability.NotAvailable:
                  dialogFactory.strict.createShortInfo(
                    "Check your internet connection or try again later", "Close", 
                    ModalDialog.ButtonType.NEGATIVE
                  );
                  break;
                // The limit case gets a shorter message that does not mention the connection.
                case AdAvailability.LimitReached:
                  dialogFactory.strict.createShortInfo("Try again later", "Close", ModalDialog.ButtonType.NEGATIVE);
                  break;
                default:
                  // Any other availability value is unexpected and throws.
                  throw new ArgumentOutOfRangeException();
              }
            }
          }
        );
      }
    }
  }
}
