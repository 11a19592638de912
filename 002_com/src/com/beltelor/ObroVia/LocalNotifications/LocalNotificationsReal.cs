/*
 * Wraps the UTNotifications manager. The constructor initializes it, saying the app handles
 * received notifications, and forwards each received one to a subject read through
 * receivedNotifications. Posting, scheduling and cancelling pass straight to the manager.
 * Durations are turned into whole seconds first.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UTNotifications;

namespace com.beltelor.ObroVia.LocalNotifications {
  /// <summary>
  /// Notifications through the UTNotifications plugin. Times are whole seconds, at least one, as
  /// the plugin takes them; a notification posted or scheduled with an id replaces the earlier one
  /// with that id.
  /// </summary>
  public sealed class LocalNotificationsReal : ILocalNotifications {
    readonly Subject<ReceivedNotification> received = new Subject<ReceivedNotification>();

    public LocalNotificationsReal() {
      Manager.Instance.Initialize(willHandleReceivedNotifications: true);
      // A batch of received notifications is pushed one by one, in the batch's order.
      Manager.Instance.OnNotificationsReceived += notifications => {
        foreach (var n in notifications) received.push(n);
      };
    }

    /// <summary>
    /// Rounds up, with at least one second: 2.3 s gives 3, and 0.2 s, zero or a negative duration
    /// gives 1.
    /// </summary>
    static int seconds(Duration d) => System.Math.Max(1, (int) System.Math.Ceiling(d.seconds));

    /// <summary>
    /// A missing notification profile is passed as null.
    /// </summary>
    public void post(NotificationBasicParams p) =>
      Manager.Instance.PostLocalNotification(p.title, p.text, p.id.id, p.userData, p.notificationProfile.getOrNull());

    public void schedule(Duration notifyAfter, NotificationBasicParams p) =>
      Manager.Instance.ScheduleNotification(
        seconds(notifyAfter), p.title, p.text, p.id.id, p.userData, p.notificationProfile.getOrNull()
      );

    /// <summary>
    /// The first delay and the interval are rounded the same way, so an interval of 0.5 s repeats
    /// every second.
    /// </summary>
    public void scheduleRepeating(Duration notifyAfter, Duration interval, NotificationBasicParams p) =>
      Manager.Instance.ScheduleNotificationRepeating(
        seconds(notifyAfter), seconds(interval), p.title, p.text, p.id.id, p.userData, p.notificationProfile.getOrNull()
      );

    public void cancelAll() => Manager.Instance.CancelAllNotifications();
    public void cancelNotification(LocalNotificationId id) => Manager.Instance.CancelNotification(id.id);

    public IObservable<ReceivedNotification> receivedNotifications => received;
  }
}
