/*
 * Shows a revive popup that offers a rewarded ad and reports whether the player earned the revive.
 * Init builds one parallel tween that scales the popup up from zero and fades in the tint from
 * clear. A callback in that tween switches the game object on or off depending on the play
 * direction. showPopup plays the tween forward, listens once to the watch-ad button and once to
 * decline, close or back, and completes a future with true or false. When the future completes,
 * the tween plays backwards and both subscriptions are disposed. handleBack sends the back key
 * into the same closing path, but only while the popup is active.
 */
namespace Assets.Code.Screens.Bindings {
  using com.beltelor.ObroVia.AdNetworks;
  using com.beltelor.LORVARELLib.Concurrent;
  using com.beltelor.LORVARELLib.Data;
  using com.beltelor.LORVARELLib.dispose;
  using com.beltelor.LORVARELLib.Functional;
  using com.beltelor.LORVARELLib.Reactive;
  using com.beltelor.LORVARELLib.Tween.fun_tween;
  using UnityEngine;
  using UnityEngine.UI;
  using Assets.Code.Ads;
  using JetBrains.Annotations;
  using com.beltelor.LORVARELLib.Components;
  using com.beltelor.LORVARELLib.Extensions;
  using com.beltelor.LORVARELLib.Logger;

  public class RevivePopupBinding : MonoBehaviour {
    [SerializeField, NotNull] UIClickForwarder watchAdButton;
    [SerializeField, NotNull] UIClickForwarder declineButton;
    [SerializeField, NotNull] UIClickForwarder closeButton;
    [SerializeField, NotNull] Transform popupTransform;
    [SerializeField, NotNull] Image tint;
    [SerializeField] Duration popupAnimDuration = 1.second();

    public class Init {
      const string ANALYTICS_NAME = "revive-popup";

      readonly RewardedAds ads;
      readonly RewardedPlacement revivePlacement = RewardedPlacements.REVIVE;

      readonly RevivePopupBinding backing;
      readonly Subject<Unit> backPressed = new Subject<Unit>();
      readonly TweenManager popupAnimation;

      bool isActive;

      public Init(RevivePopupBinding backing, RewardedAds ads) {
        this.backing = backing;
        this.ads = ads;

        var duration = backing.popupAnimDuration.seconds;
        // The end values are the scale and tint colour set in the scene, so those are the fully
        // shown state. The callback activates the object when playing forwards and deactivates it
        // when playing backwards.
        popupAnimation =
          TweenTimeline.parallel(
              Tween.callback(evt => setActive(evt.playingForwards)),
              Tweener.tweenScale(backing.popupTransform, Vector3.zero, backing.popupTransform.localScale, Eases.quadInOut, duration),
              Tweener.tweenColor(backing.tint, Color.clear, backing.tint.color, Eases.quadInOut, duration)
          ).build().managed();
      }

      /// <summary>
      /// Returns None when no rewarded ad is available for the revive placement, so no popup is
      /// shown. Otherwise the future yields true for a revive and false for a decline.
      /// </summary>
      public Option<Future<bool>> showPopup() =>
        ads.rewardedAdAvailable(revivePlacement)
           .value.isAvailable().opt(
            () => Future<bool>.async((p, f) => {
              isActive = true;
              popupAnimation.play(forward: true);
              
              ISubscription watchAdSub = default, closeSub = default;
              
              // Both handlers can fire, for example back pressed while the video is still running.
              // Only the first result counts, and later ones just log a warning.
              void complete(bool completed) {
                if (!p.tryComplete(completed)) Log.d.warn("showPopup tried to complete twice!");
              }

              watchAdSub = backing.watchAdButton.onClick.subscribeForOneEvent(NeverDisposeDisposableTracker.instance, _ => {
                // If showRewarded gives no result, the player is revived anyway with true.
                // Otherwise the outcome follows whether the video was watched.
                var maybeAdResult = ads.showRewarded(ANALYTICS_NAME, revivePlacement);
                maybeAdResult.voidFold(
                  () => complete(true),
                  result => result.videoWatched.onComplete(complete)
                );
              });
              closeSub = backing.declineButton.onClick.join(backing.closeButton.onClick).join((IObservable<Unit>) backPressed).subscribeForOneEvent(NeverDisposeDisposableTracker.instance, _ =>
                  complete(false)
              );

              // Runs once for whichever outcome wins, so the handler that never fired is disposed
              // as well. Resetting isActive stops handleBack from consuming back presses.
              f.onComplete(completed => {
                popupAnimation.play(forward: false);

                watchAdSub.Dispose();
                closeSub.Dispose();

                isActive = false;
              });
            })
        );

      public void setActive(bool active) =>
        backing.gameObject.SetActive(active);

      /// <summary>
      /// Returns true when the popup consumed the back press. That press completes the pending
      /// future with false.
      /// </summary>
      public bool handleBack() {
        if (isActive) {
          backPressed.push(F.unit);
          return true;
        }
        else return false;
      }
    }
  }
}
