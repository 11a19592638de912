/*
 * Defines the id and parameter types for local notifications and picks an ILocalNotifications
 * implementation at runtime. LocalNotificationId wraps an int with value equality, and
 * NotificationBasicParams bundles a notification's text, id, optional user data and profile.
 * createInstance returns the no-op implementation inside the Unity editor and the real one on any
 * other runtime.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.ObroVia.LocalNotifications {
  public struct LocalNotificationId : IEquatable<LocalNotificationId> {
    /// <summary>
    /// Shared fallback id: every NotificationBasicParams built without an id gets this value, so
    /// all such notifications carry id 1.
    /// </summary>
    public static readonly LocalNotificationId DEFAULT = new LocalNotificationId(1);

    public readonly int id;

    /// https://docs.unity3d.com/540/Documentation/ScriptReference/iOS.LocalNotification-userInfo.html
    public LocalNotificationId(int id) { this.id = id; }

    public bool Equals(LocalNotificationId other) { return id == other.id; }
    public override bool Equals(object obj) {
      // A null, or any object that is not a boxed LocalNotificationId, compares unequal; otherwise
      // the two ids are compared.
      if (ReferenceEquals(null, obj)) return false;
      return obj is LocalNotificationId && Equals((LocalNotificationId) obj);
    }
    /// <summary>
    /// The wrapped int is its own hash, which matches Equals comparing only id.
    /// </summary>
    public override int GetHashCode() { return id; }
    public static bool operator ==(LocalNotificationId left, LocalNotificationId right) { return left.Equals(right); }
    public static bool operator !=(LocalNotificationId left, LocalNotificationId right) { return !left.Equals(right);}

    public override string ToString() => $"{nameof(LocalNotificationId)}({id})";
  }

  public struct NotificationBasicParams {
    public readonly string title, text;
    public readonly LocalNotificationId id;
    public readonly IDictionary<string, string> userData;
    public readonly Option<string> notificationProfile;

    public NotificationBasicParams(
      string title, string text, 
      Option<LocalNotificationId> id = default(Option<LocalNotificationId>), 
      IDictionary<string, string> userData = null,
      Option<string> notificationProfile = default(Option<string>)
    ) {
      this.title = title;
      this.text = text;
      // When the id option holds no value, DEFAULT is used, so the stored id is never left unset.
      this.id = id.getOrElse(LocalNotificationId.DEFAULT);
      // userData defaults to null and is stored as given, so readers must handle a null
      // dictionary.
      this.userData = userData;
      this.notificationProfile = notificationProfile;
    }
  }

  public static class LocalNotifications {
    public static ILocalNotifications createInstance() {
      ILocalNotifications notifications;
      if (Application.isEditor)
        notifications = new LocalNotificationsNoOp();
      else
        notifications = new LocalNotificationsReal();
      return notifications;
    }
  }
}
