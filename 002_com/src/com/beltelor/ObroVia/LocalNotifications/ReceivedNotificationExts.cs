using System.Linq;
using UTNotifications;

namespace com.beltelor.ObroVia.LocalNotifications {
  public static class ReceivedNotificationExts {
    /// <summary>The notification for the log: its id, texts and user data.</summary>
    public static string asString(this ReceivedNotification n) =>
      $"{nameof(ReceivedNotification)}(id: {n.id}, title: {n.title}, text: {n.text}, profile: {n.notificationProfile}, " +
      $"userData: {(n.userData == null ? "-" : string.Join(", ", n.userData.Select(kv => $"{kv.Key}={kv.Value}")))})";
  }
}
