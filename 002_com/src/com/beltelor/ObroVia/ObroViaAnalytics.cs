using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.GoogleAnalytics;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.FlurryAnalytics.com.flurry.android;
using com.beltelor.ObroVia.firebase.analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using Crunchy;
using UnityEngine;
using Random = System.Random;

namespace com.beltelor.ObroVia {
  public static class ObroViaAnalytics {
    /// <summary>
    /// A number from 0 to int.MaxValue drawn once per install and kept in the preferences, so a
    /// player stays in the same split of an experiment: below int.MaxValue / 2 is one half.
    /// </summary>
    public static readonly PrefVal<int> segment =
      PrefVal.player.integer("obrovia-analytics-segment", Random.Shared.Next());

    /// <summary>The id that the analytics services know this install by, made once per install.</summary>
    public static readonly PrefVal<string> clientId =
      PrefVal.player.str("obrovia-analytics-client-id", Guid.NewGuid().ToString());
  
    /// <summary>
    /// The analytics of a released build: every event is written to the log, and while the player
    /// allows collecting data it also goes to Firebase, to Facebook, to Crunchy, and to Google
    /// Analytics and Flurry when the settings have their keys.
    /// </summary>
    public static LORVARELAnalytics stack(
      Option<DeviceGeocodingResult> deviceGeocoding, Future<Option<string>> experimentName,
      LORVARELAnalyticsSettings settings, ILog log, Fn<CurrentScreenInfo> currentScreen,
      LORVARELAnalyticsPipelineStage<IFirebaseEvent> facebook, IRxVal<bool> dataCollectionAllowed
    ) {
      var stages = ImmutableArray.CreateBuilder<LORVARELAnalytics.Stage>();
      stages.Add(LORVARELAnalytics.Stage.a("log", new LORVARELAnalyticsLogger(log)));

      void addCollecting<A>(string name, LORVARELAnalyticsPipelineStage<A> stage) =>
        stages.Add(new LORVARELAnalytics.Stage(
          name, data => data is A && dataCollectionAllowed.value, data => stage.report((A) data)
        ));

      addCollecting("firebase", new LORVARELAnalyticsFirebaseReporter(FirebaseAnalyticsSDK.instance, log));
      addCollecting("facebook", facebook);
      addCollecting("crunchy", crunchy(deviceGeocoding, experimentName, currentScreen));
      foreach (var trackingId in settings.gaTrackingId)
        addCollecting("ga", new LORVARELAnalyticsGAReporter(
          new GAClient(trackingId, clientId.value, Application.productName, Application.version)
        ));
      foreach (var _ in settings.flurryApiKey)
        addCollecting("flurry", new LORVARELAnalyticsFlurryReporter(new FlurryAgent(), log));
      return new LORVARELAnalytics(stages.ToImmutable());
    }

    /// <summary>
    /// Sends the events that Crunchy takes, with the install's client id, segment and country, the
    /// experiment it is in (once known) and the screen it happened on.
    /// </summary>
    public static LORVARELAnalyticsPipelineStage<ICrunchyEvent> crunchy(
      Option<DeviceGeocodingResult> deviceGeocoding, Future<Option<string>> experimentName,
      Fn<CurrentScreenInfo> currentScreen
    ) => new CrunchyReporter(deviceGeocoding, experimentName, currentScreen);

    sealed class CrunchyReporter : LORVARELAnalyticsPipelineStage<ICrunchyEvent> {
      readonly Option<DeviceGeocodingResult> deviceGeocoding;
      readonly Future<Option<string>> experimentName;
      readonly Fn<CurrentScreenInfo> currentScreen;

      public CrunchyReporter(
        Option<DeviceGeocodingResult> deviceGeocoding, Future<Option<string>> experimentName,
        Fn<CurrentScreenInfo> currentScreen
      ) {
        this.deviceGeocoding = deviceGeocoding;
        this.experimentName = experimentName;
        this.currentScreen = currentScreen;
      }

      public void report(ICrunchyEvent data) {
        var fields = new Dictionary<string, string>(data.crunchy.data) {
          ["event_type"] = data.crunchy.eventType,
          ["client_id"] = clientId.value,
          ["segment"] = segment.value.ToString(),
          ["screen"] = currentScreen().ToString()
        };
        foreach (var geo in deviceGeocoding) fields["country"] = geo.result.countryCode;
        foreach (var name in experimentName.value.flatten()) fields["experiment"] = name;
        CrunchyServer.Post(CrunchyServer.URL, fields);
      }
    }

    /// <summary>
    /// The device's advertising id from Google Play services, once it is read; None where the
    /// services do not give one.
    /// </summary>
    public static readonly LazyVal<Future<Option<string>>> androidAdvertisingIdClientInfo = F.lazy(() =>
      Future.successful(F.doTry(() => {
        var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        var info = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient")
          .CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", activity);
        return info == null ? null : info.Call<string>("getId");
      }).value.flatMap(F.opt))
    );
  }
}
