/*
 * Builds the analytics events sent around launch, each of which turns the values it holds into the
 * parameter map that Firebase takes. The two launch moments share one base that reports the launch
 * count and reachability; the others carry their own values. Counts are read from GamePrefs when
 * an event is made, while the retention days are worked out only when its parameters are asked
 * for. Values held as Option add their key only when present, so a parameter may be missing from
 * an event.
 */
using System;
using System.Collections.Generic;
using Code;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Init {
  /// <summary>A moment of the launch: which launch it is and whether the device is online.</summary>
  public abstract class AE_LaunchEvent : IFirebaseEvent {
    /// <summary>
    /// Copied from the prefs when the event is made, so a launch counted later does not change this
    /// event.
    /// </summary>
    readonly uint launchCount;
    readonly NetworkReachability reachability;

    public abstract string eventName { get; }

    protected AE_LaunchEvent(GamePrefs gamePrefs, NetworkReachability reachability) {
      launchCount = gamePrefs.launchCount.value;
      this.reachability = reachability;
    }

    /// <summary>
    /// "Internet" carries the name of the NetworkReachability value, not a yes or no.
    /// </summary>
    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("LaunchCount", ((long) launchCount).firebaseParam())
        .addAnd("Internet", reachability.ToString().firebaseParam());
  }

  /// <summary>The game was launched.</summary>
  public class AE_LaunchUser : AE_LaunchEvent {
    public override string eventName => "LaunchUser";
    public AE_LaunchUser(GamePrefs gamePrefs, NetworkReachability reachability) : base(gamePrefs, reachability) {}
  }

  /// <summary>The player left the game while the loader was still showing.</summary>
  public class AE_SplashScreenAbandon : AE_LaunchEvent {
    public override string eventName => "SplashScreenAbandon";
    public AE_SplashScreenAbandon(GamePrefs gamePrefs, NetworkReachability reachability) : base(gamePrefs, reachability) {}
  }

  /// <summary>The system asked the player for the game's permissions.</summary>
  public class AE_PermissionsPopup : IFirebaseEvent {
    readonly uint launchCount;

    public string eventName => "PermissionsPopup";

    public AE_PermissionsPopup(GamePrefs gamePrefs) { launchCount = gamePrefs.launchCount.value; }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams().addAnd("LaunchCount", ((long) launchCount).firebaseParam());
  }

  /// <summary>How many days passed since the first launch and since the last one.</summary>
  public class AE_Retention : IFirebaseEvent {
    readonly DateTime firstBootup;
    readonly Option<DateTime> lastBootup;

    public string eventName => "Retention";

    public AE_Retention(DateTime firstBootup, Option<DateTime> lastBootup) {
      this.firstBootup = firstBootup;
      this.lastBootup = lastBootup;
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      // The clock is read on each call, so the days count from when the parameters are built, not
      // from when the event was made.
      var now = DateTime.Now;
      // Whole days, rounded down: 36 hours after the first launch reports 1, and less than 24
      // hours reports 0.
      var ps = FirebaseEvent.createEmptyParams()
        .addAnd("DaysSinceFirst", ((long) Math.Floor((now - firstBootup).TotalDays)).firebaseParam());
      // The Option yields at most one value, so with no earlier launch known the event has no
      // "DaysSinceLast" key at all.
      foreach (var last in lastBootup)
        ps.Add("DaysSinceLast", ((long) Math.Floor((now - last).TotalDays)).firebaseParam());
      return ps;
    }
  }

  /// <summary>The game started: how long the last session lasted and what is known of the player.</summary>
  public class AE_Bootup : IFirebaseEvent {
    readonly Option<LastSessionData> lastSession;
    readonly Option<Age> age;
    readonly Option<Gender> gender;

    public string eventName => "Bootup";

    public AE_Bootup(Option<LastSessionData> lastSession, Option<Age> age, Option<Gender> gender) {
      this.lastSession = lastSession;
      this.age = age;
      this.gender = gender;
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() {
      var ps = FirebaseEvent.createEmptyParams();
      // The cast drops the fraction: a 12.9-minute session reports 12, and one under a minute
      // reports 0.
      foreach (var s in lastSession) ps.Add("LastSessionMinutes", ((long) s.duration.TotalMinutes).firebaseParam());
      // Like the session length, age and gender each add their key only when known, so an empty
      // event is possible.
      foreach (var a in age) ps.Add("Age", ((long) a.value).firebaseParam());
      foreach (var g in gender) ps.Add("Gender", g.ToString().firebaseParam());
      return ps;
    }
  }

  /// <summary>A session for Facebook's app events: its number and the days since the first launch.</summary>
  public class AE_FacebookSession : IFirebaseEvent {
    readonly int sessionNumber, daysSinceFirstBootup;

    public string eventName => "FacebookSession";

    public AE_FacebookSession(int sessionNumber, int daysSinceFirstBootup) {
      this.sessionNumber = sessionNumber;
      this.daysSinceFirstBootup = daysSinceFirstBootup;
    }

    public IDictionary<string, OneOf<string, long, double>> firebaseParams() =>
      FirebaseEvent.createEmptyParams()
        .addAnd("Session", ((long) sessionNumber).firebaseParam())
        .addAnd("Days", ((long) daysSinceFirstBootup).firebaseParam());
  }
}
