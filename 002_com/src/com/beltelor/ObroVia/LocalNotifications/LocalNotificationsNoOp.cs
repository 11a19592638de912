/*
 * Implementation of ILocalNotifications that createInstance returns in the Unity editor; every
 * post, schedule and cancel call ignores its arguments.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.LocalNotifications {
  public class LocalNotificationsNoOp : ILocalNotifications {
    public void post(NotificationBasicParams p) { }

    public void schedule(Duration notifyAfter, NotificationBasicParams p) {}

    public void scheduleRepeating(Duration notifyAfter, Duration interval, NotificationBasicParams p) {}

    public void cancelAll() { }

    public void cancelNotification(LocalNotificationId id) { }

    /// <summary>
    /// Created once per instance and emits nothing, so subscribers never receive a notification.
    /// </summary>
    public IObservable<UTNotifications.ReceivedNotification> receivedNotifications { get; } =
      Observable.empty<UTNotifications.ReceivedNotification>();
  }
}
