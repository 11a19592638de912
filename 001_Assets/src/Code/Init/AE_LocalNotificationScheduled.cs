/*
 * Analytics event for a scheduled local notification, differing from the opened event only in its
 * reported name; every constructor argument passes straight to the base class.
 */
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.ObroVia.LocalNotifications;
using JetBrains.Annotations;

// ReSharper disable CheckNamespace
namespace Assets.Code.Init {
  [PublicAPI]
  public class AE_LocalNotificationScheduled : AE_LocalNotificationBase {
    public override string eventName => "local_notification_scheduled";

    public AE_LocalNotificationScheduled(
      LocalNotificationId id, DateTime at, IDictionary<string, string> userData = null
    ) : base(id, at, userData) {}
  }
}
