/*
 * Runs an ad button that can be used only after a cooldown stored in player prefs. Init attaches
 * to the component. While the component is enabled, Init refreshes an mm:ss countdown every second
 * and swaps the active and inactive children. It lets clicks through only once the cooldown has
 * ended, and it runs a looping shake. Disposing Init stops the shake and detaches from enable
 * events.
 */
using System;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
  using com.beltelor.LORVARELLib.Reactive;
  public class WatchIncentivizedAdButton : MonoBehaviour, IMB_OnEnable {

    [SerializeField, NotNull] GameObject active;
    [SerializeField, NotNull] GameObject inactive;
    [SerializeField, NotNull] Text countDown;

    event Action onEnable;
    public void OnEnable() { onEnable?.Invoke(); }

    void setButtonActivated(bool isActivated) {
      active.SetActive(isActivated);
      inactive.SetActive(!isActivated);
    }

    public class Init : IDisposable {
      readonly WatchIncentivizedAdButton backing;
      readonly TweenManager shakeAnimation;
      readonly CooldownPref cooldown;

      public bool adCooldownFinished => cooldown.cooldownFinished;
      public readonly IObservable<Unit> uiClick;
      public void resetCooldownTimer() => cooldown.resetCooldownTimer();

      readonly IDisposableTracker tracker = new DisposableTracker();

      /// <summary>
      /// The filter drops clicks made before the cooldown ends, so uiClick emits only clicks on a
      /// usable button. resetCooldownTimer starts the next wait.
      /// </summary>
      public Init(WatchIncentivizedAdButton backing, string prefKey, Duration cooldownDuration) {
        this.backing = backing;
        cooldown = new CooldownPref(prefKey, cooldownDuration);
        backing.onEnable += enableTimer;
        uiClick = backing.gameObject.uiClick().filter(_ => adCooldownFinished);

        shakeAnimation = UiAnimationsFkr
        .createShakeAnimation(
          backing.transform, 1, TweenManager.Loop.forever(), 5
        );
        tracker.track(shakeAnimation);
        tracker.track(new Subscription(() => backing.onEnable -= enableTimer));
      }

      /// <summary>
      /// Runs on every enable and starts a new one-second loop each time. The callback returns
      /// whether the component is enabled.
      /// </summary>
      void enableTimer() => ASync.EveryXSeconds(1,
        backing,
        () => {
          var timespan = cooldown.timeToCooldownFinished;
          // Minutes is the 0–59 part of the span, so hours are dropped: 1h05m12s shows as 05:12.
          backing.countDown.text = $"{timespan.Minutes:00}:{timespan.Seconds:00}";
          backing.setButtonActivated(cooldown.cooldownFinished);
          return backing.enabled;
        }
      );

      public void setActive(bool active) => backing.gameObject.SetActive(active);

      public void animateIn() {
        // Set to zero first so the button never appears at full size before the bounce tween
        // starts.
        backing.transform.localScale = Vector3.zero;
        Tweener
        .tweenScale(backing.transform, Vector3.zero, Vector3.one, Eases.bounceOut, .5f)
          .managed()
          .play();
      }

      public void changeShakeState(bool enabled) {
        if (enabled) shakeAnimation.play();
        else shakeAnimation.stop();
      }

      public void Dispose() => tracker.Dispose();
    }

    public class CooldownPref {
      readonly PrefVal<DateTime> cooldownFinishedAt;
      readonly Duration cooldown;

      public CooldownPref(string prefName, Duration cooldown) {
        this.cooldown = cooldown;
        // Defaults to DateTime.MinValue, so with no saved value the cooldown counts as finished.
        cooldownFinishedAt = PrefVal.player.dateTime(prefName, DateTime.MinValue);
      }

      public bool cooldownFinished => cooldownFinishedAt.value <= DateTime.Now;
      public TimeSpan timeToCooldownFinished => cooldownFinishedAt.value - DateTime.Now;
      /// <summary>
      /// Example: a five-minute cooldown reset at 12:00:00 ends at 12:05:00. At 12:03:30,
      /// timeToCooldownFinished is 1:30 and the countdown reads 01:30.
      /// </summary>
      public void resetCooldownTimer() => cooldownFinishedAt.value = DateTime.Now + cooldown;
    }
  }
}
