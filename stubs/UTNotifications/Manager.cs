// Stand-in for the UTNotifications Unity plugin (local and push notifications). There is no
// notification centre here: notifications are accepted and dropped, and none is ever received.
using System;
using System.Collections.Generic;

namespace UTNotifications {
  public class ReceivedNotification {
    public readonly string title, text, notificationProfile;
    public readonly int id;
    public readonly IDictionary<string, string> userData;

    public ReceivedNotification(string title, string text, int id, IDictionary<string, string> userData, string notificationProfile) {
      this.title = title;
      this.text = text;
      this.id = id;
      this.userData = userData;
      this.notificationProfile = notificationProfile;
    }
  }

  public class Manager {
    public static Manager Instance { get; } = new Manager();

    public delegate void OnNotificationsReceivedHandler(IList<ReceivedNotification> receivedNotifications);
    /// <summary>
    /// Handlers are discarded, so none is ever called; the real UTNotifications manager calls them
    /// with the notifications it receives.
    /// </summary>
    public event OnNotificationsReceivedHandler OnNotificationsReceived { add {} remove {} }

    public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false) => true;

    public void PostLocalNotification(string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null) {}

    public void ScheduleNotification(int triggerInSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null) {}

    public void ScheduleNotificationRepeating(int firstTriggerInSeconds, int intervalSeconds, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null) {}

    public void CancelNotification(int id) {}
    public void CancelAllNotifications() {}
  }
}
