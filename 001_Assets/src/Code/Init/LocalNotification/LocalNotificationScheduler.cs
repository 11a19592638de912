using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.LocalNotifications;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Init.LocalNotification {
  /// <summary>
  /// The game's own reminders: the daily reward, a world's unlock and a car that can be unlocked.
  /// Each has its own id, so scheduling one again replaces it, and carries user data that marks
  /// it as the game's, so that opening it is reported. A time that has passed is not scheduled.
  /// </summary>
  public static class LocalNotificationScheduler {
    public static readonly LocalNotificationId
      DAILY_REWARD = new LocalNotificationId(100),
      WORLD_UNLOCK = new LocalNotificationId(101),
      CAR_UNLOCK = new LocalNotificationId(102);

    const string USER_DATA_KEY = "scheduled-by", USER_DATA_VALUE = "LocalNotificationScheduler";

    public static bool checkUserDataIsLocalNotification(IDictionary<string, string> userData) =>
      userData != null && userData.TryGetValue(USER_DATA_KEY, out var value) && value == USER_DATA_VALUE;

    public static void scheduleDailyRewardNotification(
      ILocalNotifications notifications, DateTime at, NotificationTexts texts, ILog log, LORVARELAnalytics analytics
    ) => schedule(notifications, DAILY_REWARD, at, texts, log, analytics);

    public static void scheduleUnlockWorldNotification(
      ILocalNotifications notifications, DateTime at, NotificationTexts texts, ILog log, LORVARELAnalytics analytics
    ) => schedule(notifications, WORLD_UNLOCK, at, texts, log, analytics);

    public static void scheduleCarUnlockReadyNotification(
      ILocalNotifications notifications, DateTime at, NotificationTexts texts, ILog log, LORVARELAnalytics analytics
    ) => schedule(notifications, CAR_UNLOCK, at, texts, log, analytics);

    static void schedule(
      ILocalNotifications notifications, LocalNotificationId id, DateTime at, NotificationTexts texts,
      ILog log, LORVARELAnalytics analytics
    ) {
      var after = at - DateTime.Now;
      if (after <= TimeSpan.Zero) {
        if (log.isDebug()) log.debug($"Notification {id} at {at} is in the past, not scheduled");
        return;
      }
      var userData = new Dictionary<string, string> { { USER_DATA_KEY, USER_DATA_VALUE } };
      notifications.schedule(new Duration(after), new NotificationBasicParams(texts.title, texts.text, id.some(), userData));
      if (log.isDebug()) log.debug($"Notification {id} scheduled at {at}: {texts}");
      analytics.report(new AE_LocalNotificationScheduled(id, at, userData));
    }
  }
}
