/*
 * Analytics event for an opened local notification; the id, time and optional user data pass
 * unchanged to the shared base class.
 */
using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.LocalNotifications;
using JetBrains.Annotations;

// ReSharper disable CheckNamespace
namespace Assets.Code.Init {
  [PublicAPI]
  public class AE_LocalNotificationOpened : AE_LocalNotificationBase {
    public override string eventName => "local_notification_opened";

    /// <summary>
    /// userData may be omitted, in which case null is forwarded.
    /// </summary>
    public AE_LocalNotificationOpened(
      LocalNotificationId id, DateTime at, IDictionary<string, string> userData = null
    ) : base(id, at, userData) {}
  }
}
