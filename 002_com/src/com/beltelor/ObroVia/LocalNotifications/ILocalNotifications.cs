using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace com.beltelor.ObroVia.LocalNotifications {
  public interface ILocalNotifications {
    /// <summary>Shows the notification now.</summary>
    void post(NotificationBasicParams p);
    void schedule(Duration notifyAfter, NotificationBasicParams p);
    void scheduleRepeating(Duration notifyAfter, Duration interval, NotificationBasicParams p);
    void cancelAll();
    void cancelNotification(LocalNotificationId id);
    /// <summary>The notifications that the player opened the game from.</summary>
    IObservable<UTNotifications.ReceivedNotification> receivedNotifications { get; }
  }
}
