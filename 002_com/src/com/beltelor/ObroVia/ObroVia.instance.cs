using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Android;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;

namespace com.beltelor.ObroVia {
  /// <summary>
  /// The framework as the game has it once it is up: its settings from the config server and the
  /// analytics that the rest of the game reports to.
  /// </summary>
  public partial class ObroVia {
    /// <summary>Ads are the networks' test ads, for test builds.</summary>
    public readonly bool testAds;
    public readonly Future<LORVARELConfig> lorvarelConfig;
    public readonly LORVARELAnalytics analytics;
    public readonly LORVARELAnalyticsSettings analyticsSettings;
    /// <summary>The analytics segment the install is put in; a negative number keeps its own segment.</summary>
    public readonly int forcedSegment;

    public ObroVia(
      bool testAds, Future<LORVARELConfig> lorvarelConfig, LORVARELAnalytics analytics,
      LORVARELAnalyticsSettings analyticsSettings, Option<ITiming> timing, int forcedSegment
    ) {
      foreach (var t in timing) t.openScope(nameof(ObroVia));
      this.testAds = testAds;
      this.lorvarelConfig = lorvarelConfig;
      this.analytics = analytics;
      this.analyticsSettings = analyticsSettings;
      this.forcedSegment = forcedSegment;
      if (forcedSegment >= 0) ObroViaAnalytics.segment.value = forcedSegment;
      foreach (var t in timing) t.closeScope();
    }

    /// <summary>
    /// The first thing the game does: on Android it asks for the permissions that the settings name
    /// and completes when the player has answered; elsewhere, or without settings, at once.
    /// </summary>
    public static Future<Unit> gameStart(LORVARELAnalytics analytics, Option<AndroidPermissionAskerSettings> androidPermissions) {
      if (Application.platform != RuntimePlatform.Android) return Future.successful(F.unit);
      foreach (var settings in androidPermissions) {
        if (Log.d.isDebug()) Log.d.debug($"Asking for permissions: {string.Join(", ", settings.permissions)}");
        var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        if (activity != null) activity.Call("requestPermissions", settings.permissions, 0);
      }
      return Future.successful(F.unit);
    }

    public override string ToString() =>
      $"{nameof(ObroVia)}({nameof(testAds)}: {testAds}, {nameof(lorvarelConfig)}: {lorvarelConfig}, " +
      $"{nameof(analytics)}: {analytics}, {nameof(forcedSegment)}: {forcedSegment})";
  }

  /// <summary>
  /// The data partners that pay for the player's data: they get the player's birth date and the
  /// advertising id only while the player allows it.
  /// </summary>
  public static class ObroViaDataMonetization {
    public struct Player {
      public readonly System.DateTime dateOfBirth;
      public readonly Option<user_consent.Gender> gender;
      public readonly Future<Option<string>> advertisingId;

      public Player(System.DateTime dateOfBirth, Option<user_consent.Gender> gender, Future<Option<string>> advertisingId) {
        this.dateOfBirth = dateOfBirth;
        this.gender = gender;
        this.advertisingId = advertisingId;
      }

      public override string ToString() => $"{nameof(Player)}({dateOfBirth:d}, {gender})";
    }

    /// <summary>The player the partners were told of; None while the player does not allow it.</summary>
    public static Option<Player> player { get; private set; } = F.none<Player>();

    public static void init(
      bool allowed, System.DateTime dateOfBirth, Option<user_consent.Gender> gender,
      LORVARELAnalytics analytics, LazyVal<Future<Option<string>>> advertisingId
    ) {
      player = allowed ? new Player(dateOfBirth, gender, advertisingId.strict).some() : F.none<Player>();
      if (Log.d.isDebug()) Log.d.debug($"{nameof(ObroViaDataMonetization)}: {player}");
    }
  }
}
