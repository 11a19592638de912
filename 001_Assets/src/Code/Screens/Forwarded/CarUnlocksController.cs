/*
 * Tracks a cooldown until the next car can be unlocked and a count of unlocks, both stored as
 * player preferences. Every new available-at value cancels the pending car-unlock notification. It
 * schedules a fresh one only if that time is still ahead, locked cars remain and notifications are
 * enabled. carUnlocked bumps the count and restarts the cooldown, and the price comes from config
 * based on time left. Debug console commands are registered on show until Dispose unhooks them.
 */
using System;
using Assets.Code;
using Assets.Code.Configuration;
using Assets.Code.Init.LocalNotification;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace Code.Screens.Forwarded {
  public class CarUnlocksController: IDisposable {
    readonly Func<bool> areThereLockedCars;
    readonly ILocalNotifications notifications;
    public readonly NewCarUnlockingModelCfg config;

    readonly DisposableTracker tracker = new DisposableTracker();
    readonly IRxRef<DateTime> _carAvailableAt;
    public IRxVal<DateTime> carAvailableAt => _carAvailableAt;

    readonly IRxRef<int> _unlockedCarTimes;
    public IRxVal<int> unlockedCarTimes => _unlockedCarTimes;

    /// <summary>
    /// Price depends on time left, so it changes as the clock runs even without any call.
    /// </summary>
    public int currentPrice => config.carUnlockPrice(remainingUnlockTime);
    /// <summary>
    /// Stored time minus now. With availability at now plus 30 minutes this gives 30 minutes, and
    /// once that moment has passed the difference is negative before conversion.
    /// </summary>
    public Duration remainingUnlockTime => (_carAvailableAt.value - DateTime.Now).toDuration();
    DateTime nextUnlockTime => DateTime.Now + (TimeSpan) config.carUnlockCooldown;

    public CarUnlocksController(NewCarUnlockingModelCfg config, Func<bool> areThereLockedCars, ILocalNotifications notifications, LORVARELAnalytics analytics) {
      this.notifications = notifications;
      this.config = config;
      this.areThereLockedCars = areThereLockedCars;
      // nextUnlockTime is given as the default value for this key, so without a stored value the
      // wait is a full cooldown from construction.
      _carAvailableAt = PrefVal.player.dateTime("car-unlock-cooldown", nextUnlockTime);
      var _unlockedCarTimesPref = PrefVal.player.integer("unlocked-car-times", 0);
      _unlockedCarTimes = _unlockedCarTimesPref;
      _carAvailableAt.subscribe(tracker, availableAt => {
        notifications.cancelNotification(LocalNotificationScheduler.CAR_UNLOCK);
        if (availableAt > DateTime.Now && areThereLockedCars() && Settings.localNotificationsEnabled.value) {
          LocalNotificationScheduler.scheduleCarUnlockReadyNotification(notifications, availableAt, new NotificationTexts("Car ready to be unlocked!", "Click here to open the game and unlock your new car!"), Log.@default, analytics);
        }
      });
      // The handler is kept in a local because removing it with -= needs the same delegate
      // instance that was added.
      DConsole.OnShow onShow = dc => onDConsoleShow(dc, _unlockedCarTimesPref);
      DConsole.instance.onShow += onShow;
      tracker.track(new Subscription(() => {
        if (Log.d.isDebug()) Log.d.debug($"Unsubscribing from handlers: {this}");
        DConsole.instance.onShow -= onShow;
      }));
    }

    void resetTimer() => _carAvailableAt.value = nextUnlockTime;
    /// <summary>
    /// Makes the remaining time zero. The subscription then only cancels the notification, since
    /// the new time is not in the future.
    /// </summary>
    public void setTimerToZero() => _carAvailableAt.value = DateTime.Now;

    public void carUnlocked() {
      _unlockedCarTimes.value++;
      resetTimer();
    }

    /// <summary>
    /// Only cancels. Scheduling happens solely when the available-at value changes.
    /// </summary>
    public void checkIfThereAreCarsAvailable() {
      if (!areThereLockedCars()) notifications.cancelNotification(LocalNotificationScheduler.CAR_UNLOCK);
    }

    void onDConsoleShow(DConsole dc, PrefVal<int> unlockedCarTimes) {
      var registrar = dc.registrarFor("CarSelectScreen");
      registrar.register("resetCarCooldownTimer", resetTimer);
      registrar.register("skipCarCooldownTime", setTimerToZero);
      // Writes the same preference object that backs _unlockedCarTimes, so subscribers to
      // unlockedCarTimes see the reset.
      registrar.register("unlockedCarTimes = 0", () => unlockedCarTimes.value = 0);
    }

    public void Dispose() => tracker.Dispose();
  }
}
