/*
 * Base for events about one local notification that gives the same data to two analytics services:
 * Firebase parameters and Flurry parameters, each with the id, the time and the user data.
 * Subclasses add only the event name.
 */
using System;
using System.Collections.Generic;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.LocalNotifications {
  /// <summary>An event about one local notification: its id, when, and the data it carries.</summary>
  public abstract class AE_LocalNotificationBase : IFirebaseEvent, IFlurryEvent {
    public readonly LocalNotificationId id;
    public readonly DateTime at;
    public readonly IDictionary<string, string> userData;

    public abstract string eventName { get; }

    protected AE_LocalNotificationBase(LocalNotificationId id, DateTime at, IDictionary<string, string> userData) {
      this.id = id;
      this.at = at;
      this.userData = userData;
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var ps = FirebaseEvent.createEmptyParams();
      // The id is cast to long because Firebase parameters hold only a string, a long or a double.
      ps.Add("id", ((long) id.id).firebaseParam());
      // The "s" format writes a sortable time to the second, with no time zone.
      ps.Add("at", at.ToString("s").firebaseParam());
      // User data is set through the indexer, so a key named "id" or "at" replaces the value above
      // instead of throwing as Add would.
      if (userData != null)
        foreach (var kv in userData) ps[kv.Key] = kv.Value.firebaseParam();
      return ps;
    }

    public IDictionary<string, string> flurryParams() {
      var ps = FlurryEvent.createEmptyParams();
      ps.Add("id", id.id.ToString());
      ps.Add("at", at.ToString("s"));
      if (userData != null)
        foreach (var kv in userData) ps[kv.Key] = kv.Value;
      return ps;
    }

    public override string ToString() => $"{GetType().Name}({id}, {at:s})";
  }
}
