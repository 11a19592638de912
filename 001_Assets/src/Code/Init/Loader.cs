/*
 * Runs the loader scene's startup. After device geocoding it builds the analytics stack and
 * reports launch events. It then starts platform setup and, depending on build parts and game
 * variant, runs no legal gate, a one-time consent gate, or an age gate with an optional GDPR gate.
 * Only after that does it hand off to the initialize coroutine while splash logos play. A slider
 * shows progress in two bands: main-scene loading fills sceneLoadStart to sceneLoadEnd, and the
 * later init stages fill the rest through a shared step counter. onBootup reports retention and
 * session events and keeps writing the last-activity time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics;
using Assets.Code.Configuration;
using Assets.Code.Utils;
using Assets.Generated;
using Assets.modules.legal_gates;
using AdvancedInspector;
using Code;
using com.beltelor.ObroVia;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Android;
using com.beltelor.ObroVia.Components.MouseCursor;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.FacebookCore;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.ObroVia.utilities.packetzoom;
using com.beltelor.LORVARELLib.Android.Bindings.android.os;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// ReSharper disable AccessToModifiedClosure

namespace Assets.Code.Init {
  public partial class Loader : MonoBehaviour, IMB_Awake, IMB_Start, IMB_OnValidate {
    /// <summary>
    /// Scene-load progress thresholds from 0.05 to 1 in 0.05 steps, built once; loadMain walks them
    /// in order and logs one timing line per threshold the load passes.
    /// </summary>
    static readonly ImmutableArray<float> eventsOnProgress = (new FRange(0.05f, 1f)).by(0.05f).ToImmutableArray();

    /// <summary>
    /// How long each splash logo stays before the next one hides it.
    /// </summary>
    const float SPLASH_LOGO_SHOW_SECONDS = 1.5f;

    /// <summary>
    /// Loaded additively by loadMain, so the loader scene stays alive alongside it.
    /// </summary>
    [SerializeField, NotNull] RuntimeSceneRef mainScene;
    /// <summary>
    /// Read only on the branch that shows a legal gate.
    /// </summary>
    [SerializeField, NotNull] LegalGatesOptSO legalGatesOptSO;
    /// <summary>
    /// Parent for the instantiated splash logos.
    /// </summary>
    [SerializeField, NotNull] Transform logoContainer;
    /// <summary>
    /// Hidden in Awake; its value is driven by sceneLoadProgress and loadProgress.
    /// </summary>
    [SerializeField, NotNull] Slider slider;
    /// <summary>
    /// Parent for the gate prefabs, and the canvas given to the loader mouse cursor.
    /// </summary>
    [SerializeField, NotNull] Canvas canvas;
    [SerializeField, NotNull] Image sliderFill;
    /// <summary>
    /// Overwritten by loadMain and by loadProgress when a stage text exists.
    /// </summary>
    [SerializeField, NotNull] Text status;
    /// <summary>
    /// Its loading bar style is applied to sliderFill once the game start step completes.
    /// </summary>
    [SerializeField, NotNull] LoaderStyle loaderStyle;
    [SerializeField, NotNull] LoadingImage loadingImage;
    [SerializeField, NotNull] LoaderLogo loaderLogo;
    [SerializeField, NotNull] AudioListener loaderAudioListener;
    /// <summary>
    /// Receives the texture from loadingImage in Awake.
    /// </summary>
    [SerializeField, NotNull] RawImage loadingImageSlot;
    [SerializeField] Texts texts;
    /// <summary>
    /// Start and end of the slider band used for main-scene loading; OnValidate keeps start no
    /// greater than end.
    /// </summary>
    [SerializeField, RangeValue(0f, 1f)] float sceneLoadStart = 0.2f;
    [SerializeField, RangeValue(0f, 1f)] float sceneLoadEnd = 0.7f;
    /// <summary>
    /// Serialized cursor setup; the runtime wrapper built from it is controllerMouseCursor.
    /// </summary>
    [SerializeField, NotNull] ControllerMouseCursor _controllerMouseCursor;
    [SerializeField, NotNull] SplashScreenLogos splashScreenLogos;
    [SerializeField] float waitForBackgroundFetchForCaching
      = ObroViaLoader.DEFAULT_WAIT_FOR_BACKGROUND_FETCH_FOR_CACHING.seconds;
    /// <summary>
    /// Seconds to wait for configs; configFetchMaxTime chooses the cached or the non-cached value.
    /// </summary>
    [SerializeField] float waitForLocalGeocodingTimeout = 0.5f,
      waitForConfigsNotCachedS
        = ObroViaLoader.DEFAULT_WAIT_FOR_CONFIGS_NOT_CACHED.seconds,
      waitForConfigsCachedS
        = ObroViaLoader.DEFAULT_WAIT_FOR_CONFIGS_CACHED.seconds;

    /// <summary>
    /// Stays null until the gameStart completion callback creates it.
    /// </summary>
    ControllerMouseCursor.Init controllerMouseCursor;
    /// <summary>
    /// Both flags are ANDed, so the cursor is enabled only while both are true; startInit turns the
    /// loader flag off.
    /// </summary>
    readonly IRxRef<bool>
      controllerMouseCursorInLoader = RxRef.a(true),
      controllerMouseCursorInScreens = RxRef.a(true);
    IRxRef<Canvas> canvasRx;

    /// <summary>
    /// Turns a percentage into a step name such as "Progress 35%" for registerTime.
    /// </summary>
    void progressEvent(int percentage, Duration stageDuration) {
      registerTime($"Progress {percentage}%", stageDuration);
    }

    /// <summary>
    /// Static, so every Loader reports the same running total in registerTime.
    /// </summary>
    static readonly Stopwatch total = new Stopwatch();

    /// <summary>
    /// Created lazily from a player pref keyed "Loader_timingLogLevel", defaulting to DEBUG; debug
    /// console buttons added in onBootup overwrite it.
    /// </summary>
    static readonly LazyVal<PrefVal<Log.Level>> timingLogLevel =
      F.lazy(
        () => PrefVal.player.custom(
          nameof(Loader) + "_" + nameof(timingLogLevel),
          Log.Level.DEBUG,
          Log.Level_.rw
        )
      );

    /// <summary>
    /// Checks willLog before building any strings, so timing lines cost nothing when the level is
    /// filtered out; a caller-supplied stageStr replaces the default "stage=Nms" text.
    /// </summary>
    void registerTime(string stepName, Duration stageDuration, string stageStr = null) {
      Duration stageTotal = new Duration((int) total.ElapsedMilliseconds);
      Log.Level logLevel = timingLogLevel.strict.value;
      if (Log.d.willLog(logLevel)) {
        stageStr = stageStr ?? $"stage={stageDuration.millis}ms";

        Log.d.log(
          logLevel,
          $"[{nameof(Loader)} stopwatch] {stepName}: total={stageTotal.millis}ms {stageStr}"
        );
      }
    }

    /// <summary>
    /// Keeps the progress bar hidden and shows the loading image until loading moves on.
    /// </summary>
    public void Awake() {
      slider.gameObject.SetActive(false);
      loadingImageSlot.texture = loadingImage.loadingImage;
    }

    /// <summary>
    /// None when PacketZoom isn't configured; otherwise true only for analytics segments below half
    /// of int.MaxValue.
    /// </summary>
    static Option<bool> packetZoomUsed =>
      AppPartCodeGenerated.PacketZoom.map(_ => ObroViaAnalytics.segment.value < int.MaxValue / 2);

    static LORVARELAnalyticsSettings analyticsSettings => LORVARELAnalyticsSettings.instance;

    /// <summary>
    /// Number of InitStageName members, used as the denominator when loadProgress spreads stages
    /// over the rest of the bar.
    /// </summary>
    static readonly int REST_TOTAL_STEPS = Enum.GetValues(typeof(InitStageName)).Length;

    /// <summary>
    /// Bundle handed to the initialize coroutine; experimentNameP is the write side of the future
    /// that the analytics stack already holds.
    /// </summary>
    struct InitData : IEquatable<InitData> {
      public readonly Option<DeviceGeocodingResult> deviceGeocoding;
      public readonly LORVARELAnalytics analytics;
      public readonly Promise<Option<string>> experimentNameP;
      public readonly Option<SweetPricingInit> sweetPricing;

      public InitData(Option<DeviceGeocodingResult> deviceGeocoding, LORVARELAnalytics analytics, Promise<Option<string>> experimentNameP, Option<SweetPricingInit> sweetPricing) {
        this.deviceGeocoding = deviceGeocoding;
        this.analytics = analytics;
        this.experimentNameP = experimentNameP;
        this.sweetPricing = sweetPricing;
      }

      public override string ToString() => 
        $"{nameof(InitData)}(" +
        $"{nameof(deviceGeocoding)}: {deviceGeocoding}, " +
        $"{nameof(analytics)}: {analytics}, " +
        $"{nameof(experimentNameP)}: {experimentNameP}, " +
        $"{nameof(sweetPricing)}: {sweetPricing})";

      #region Equality

      /// <summary>
      /// Mixes each field with the 397 multiplier inside unchecked, so overflow wraps instead of
      /// throwing; null references count as 0.
      /// </summary>
      public override int GetHashCode() {
        unchecked {
          var hashCode = 0;
          hashCode = (hashCode*397) ^ deviceGeocoding.GetHashCode();
          hashCode = (hashCode*397) ^ (analytics != null ? analytics.GetHashCode() : 0);
          hashCode = (hashCode*397) ^ (experimentNameP != null ? experimentNameP.GetHashCode() : 0);
          hashCode = (hashCode*397) ^ sweetPricing.GetHashCode();
          return hashCode;
        }
      }

      public bool Equals(InitData other) =>
        deviceGeocoding.Equals(other.deviceGeocoding) &&
        analytics.Equals(other.analytics) &&
        experimentNameP.Equals(other.experimentNameP) &&
        sweetPricing.Equals(other.sweetPricing);

      /// <summary>
      /// Rejects null and other types before unboxing into the typed Equals.
      /// </summary>
      public override bool Equals(object obj) => 
        !ReferenceEquals(null, obj) && obj is InitData && Equals((InitData) obj);

      public static bool operator ==(InitData left, InitData right) => left.Equals(right);
      public static bool operator !=(InitData left, InitData right) => !left.Equals(right);

      #endregion
    }

    /// <summary>
    /// Config version and subversion pair produced by gameCfgVer.
    /// </summary>
    struct CfgVersionData {
      public readonly CfgVer version;
      public readonly CfgSubVer subversion;

      public CfgVersionData(CfgVer version, CfgSubVer subversion) {
        this.version = version;
        this.subversion = subversion;
      }
    }

    /// <summary>
    /// Continues startup once geocoding is known. It builds consent, analytics and the launch
    /// events. Then it waits for ObroVia.gameStart before choosing a legal-gate path, and every
    /// path ends in initializeAct.
    /// </summary>
    void afterGeocoding(Option<DeviceGeocodingResult> deviceGeocoding, Scene loaderScene) {
      if (Log.d.isDebug())
        Log.d.debug($"{nameof(deviceGeocoding)}: {deviceGeocoding}");

      var sweetPricing = initSweetPricing(deviceGeocoding);

      // The future goes into the analytics stack now, and the promise travels in InitData so the
      // experiment name can be filled in later.
      var experimentNameF = Future<Option<string>>.async(out var experimentNameP);

      // Until screenDataP is completed, getCurrentScreenData reports a screen named "Loader" with
      // no extra info; afterwards it calls the supplied function.
      var screenDataF = Future<Fn<CurrentScreenInfo>>.async(out var screenDataP);
      Fn<CurrentScreenInfo> getCurrentScreenData =
        () => screenDataF.value.fold(
          new CurrentScreenInfo(nameof(Loader), F.none<string>()),
          fn => fn()
        );

      // Starts age-dependent consent from the geocoded country result and whatever age is already
      // stored; the gate paths can later refine it.
      var dataCollectionConsent =
        DataCollectionConsent.ageDependant(
        deviceGeocoding.map(a => a.result),
        LegalGatesInitProcess.age.value);

      if (Log.d.isDebug())
        FacebookCoreWrapper.instance.setIsDebugEnabled(true);

      var fbAnalytics = FacebookCoreWrapper.instance.activateApp();

      var gamePrefs = new GamePrefs();

      // With testing shortcuts on, a development stack is used, and it only includes the crunchy
      // sink when a custom crunchy URL is set.
      LORVARELAnalytics analytics =
        !TestingShortcuts.enabled
          ? ObroViaAnalytics.stack(
            deviceGeocoding,
            experimentNameF,
            analyticsSettings,
            Log.@default,
            getCurrentScreenData,
            fbAnalytics,
            dataCollectionConsent.analyticsDataCollectionAllowed
          )
          : new LORVARELAnalyticsStackDevel(
            GeneratedBuildInfo.customCrunchyUrl.map(_ =>
                ObroViaAnalytics.crunchy(deviceGeocoding, experimentNameF, getCurrentScreenData)
              ),
            Log.@default
          );
      analytics = new BeltarixLORVARELAnalytics(analytics);

      // Subscribed with the never-dispose tracker, so an abandon during the splash screens is
      // reported for the rest of the app's lifetime.
      AppAbandonObserver.onAppAbandoned.subscribe(
        NeverDisposeDisposableTracker.instance, _ => {
          if (Log.d.isInfo())
            Log.d.info("App abandoned, reporting to analytics.");
          analytics.report(new AE_SplashScreenAbandon(gamePrefs, Application.internetReachability));
        }
      );

      analytics.report(new AE_LaunchUser(gamePrefs, Application.internetReachability));

      var initData = new InitData(
        deviceGeocoding, analytics, experimentNameP, sweetPricing
      );

      // Loaded only for Android builds without either beltarix part; a load failure is logged and
      // yields None.
      var androidPermSettings =
        (GeneratedBuildInfo.buildTargetAndroid && !(Parts.beltarix || Parts.beltarix_with_mopub_mediation))
          ? AndroidPermissionAskerSettings.loadFromResource().getOrLog(
            "Can't load android permission settings!", this
          )
          : F.none<AndroidPermissionAskerSettings>();

      ObroVia.gameStart(analytics, androidPermSettings)
        .onComplete(
          _ => {
            // Reported only on devices at Marshmallow or higher, not in the editor.
            if (!Application.isEditor && Build.Version.marshmallowOrHigher)
              analytics.report(new AE_PermissionsPopup(gamePrefs));

            // Mouse controller can happen for both TV and non-TV, because this is a LOADER
            // mouse controller, not a screen one.
            canvasRx = new RxRef<Canvas>(canvas);
            // Built only here, after gameStart, because it needs canvasRx.
            controllerMouseCursor = new ControllerMouseCursor.Init(
              _controllerMouseCursor, canvasRx,
              sortingLayerId: (int) SortingLayers.Foreground
            );
            // Applies the AND of the loader and screens flags to the cursor on every change, for
            // as long as this gameObject lives.
            controllerMouseCursorInLoader.zip(
              controllerMouseCursorInScreens, F.and2
            ).subscribe(gameObject, enabled => controllerMouseCursor.enabled.value = enabled);

            // if game variant configuration is set to kids place then skip 
            // age and consent prompts and continue loading with data, legal info spot is disabled in the app
            void initializeAct(DataCollectionConsent _consent) {
              // Tracks the logo currently shown so the next iteration can hide it; the final logo
              // stays active.
              var lastSplash = F.none<GameObject>();

              Future<Unit> SplashScreensSequence() => ASync.toFuture(_splashScreensSequence());

              IEnumerator _splashScreensSequence() {
                // One wait object is reused for every logo.
                var wait = new WaitForSecondsUnscaled(SPLASH_LOGO_SHOW_SECONDS);
                // Plays the configured splash logos, then the loader logo last.
                foreach (var logo in splashScreenLogos.logos.Concat(loaderLogo.logo)) {
                  foreach (var ls in lastSplash)
                    ls.SetActive(false);
                  lastSplash = Instantiate(logo, logoContainer).some();
                  // One frame passes after instantiating, then the logo is held for
                  // SPLASH_LOGO_SHOW_SECONDS.
                  yield return null;
                  yield return wait;
                }
              }

              // Created before initialize starts and passed in as splashAnimations.
              var splashAnimations = SplashScreensSequence();

              ASync.StartCoroutine(
                initialize(
                  initData,
                  screenDataP: screenDataP,
                  loaderScene: loaderScene,
                  lawSet: dataCollectionConsent,
                  gamePrefs: gamePrefs,
                  splashAnimations: splashAnimations
                )
              );
            }

            // Kids variants skip every prompt and keep the age-dependent consent built earlier.
            var gameName = GeneratedBuildInfo.gameVariantName;

            if (gameName.exists("kidsplace") || Defines.DIRECTED_AT_KIDS)
              // There is no consent in kidsplace so there will be no Ralletec Binding
              initializeAct(dataCollectionConsent);
            else {
              // Gates are shown only for ralletec builds or for ads builds without beltarix or
              // cafe_bazaar; any other build goes straight to initializeAct.
              if (Parts.ralletec || (Parts.obrovia_ads && !Parts.beltarix && !Parts.cafe_bazaar)) {
                var legalGatesOpt = legalGatesOptSO.legalGatesOpt.value;
                // The configured gates are one of two kinds: a single consent screen, or an age
                // gate followed by an optional GDPR gate.
                if (legalGatesOpt.valueOut(out var legalGates)) {
                  legalGates.value.voidFold(
                    ralletecBinding => {
                      // Single check mark persistence.
                      var userGaveConsent =
                        PrefVal.player.boolean("single-check-mark-consent-gate", false);
                      if (!userGaveConsent.value) {
                        var instance = ralletecBinding.prefab.clone(
                          parent: canvas.transform
                        );

                        // Links inside the gate open through Application.OpenURL.
                        var init = new RalletecLegalGateBinding.Init(
                          instance, Application.OpenURL
                        );
                        init.infoBinding.panelOpened.subscribe(
                          gameObject,
                          agreementType => analytics.report(new AE_UserOpenedAgreement(agreementType))
                        );

                        // Fires only when the consent button is pressed; loading continues with
                        // consent built from the geocoded result instead of the age-dependent
                        // value.
                        init.consent.onComplete(__ => {
                          // sets only if user pressed consent btn
                          userGaveConsent.value = true;
                          analytics.report(new AE_Ralletec_UserConsentAccept());
                          // Destroy UI. Soft consent user case.
                          Destroy(instance.gameObject);
                          
                          // Soft consent, continue loading
                          initializeAct(DataCollectionConsent.canConsent(deviceGeocoding.map(g => g.result)));
                        });
                      } else {
                        initializeAct(DataCollectionConsent.canConsent(deviceGeocoding.map(g => g.result)));
                      }
                    }, lorvarelLegalGates => {
                      // The age gate's prefab is cloned lazily under the canvas, and its result is
                      // the birth date.
                      LegalGatesInitProcess.startConsentAndAgeGate(
                          clonedPrefab: () => lorvarelLegalGates.ageGatesPrefab.prefab.clone(parent: canvas.transform),
                          analytics: analytics).onComplete(bornOn => {
                            // Age gate sets it anyway but may as well store it in case age gate was not shown.
                            dataCollectionConsent.setAge(bornOn);

                            // Last stage of consent process if from EU then show GDPR.
                            dataCollectionConsent.asGDPR.filter(
                              gdpr => gdpr.needsGDPRConsent)
                                .voidFold(
                                    () => {
                                      startInit(
                                          analytics, bornOn, initializeAct, dataCollectionConsent);
                                      if (Log.d.isDebug())
                                        Log.d.debug(dataCollectionConsent.ToString());
                                    },
                                    gdpr => GDPRConsent.startGDPRGate(
                                        clonedGdprConsentGate:
                                            lorvarelLegalGates.gdprConsentBindingPrefab.prefab.clone(
                                                parent: canvas.transform),
                                        attachToAnalytics: analytics.some())
                                        .onComplete(
                                            __ => {
                                              startInit(
                                                  analytics, bornOn, initializeAct, dataCollectionConsent);
                                              if (Log.d.isDebug())
                                                Log.d.debug(dataCollectionConsent.ToString());
                                            }));
                          });
                    });
                } else {
                  // A missing gate config is logged as an error, and loading still continues
                  // without any gate.
                  Log.d.error(nameof(legalGatesOpt) + " must be Some, but " +
                              nameof(legalGatesOpt) + " is None");

                  initializeAct(dataCollectionConsent);
                }
              } else {
                initializeAct(dataCollectionConsent);
              }
            }

            // Runs in the same callback right after the gate branch is set up, so the bar is
            // styled before any gate finishes.
            loaderStyle.loadingBarStyle.applyStyle(sliderFill);
          }
        );
    }

    /// <summary>
    /// None when the sweet pricing part is absent; the "country" entry is added only when geocoding
    /// produced a country code.
    /// </summary>
    Option<SweetPricingInit> initSweetPricing(Option<DeviceGeocodingResult> deviceGeocoding) =>
      AppPartCodeGenerated.SweetPricing.map(
        data => new SweetPricingInit(
          SweetPricing.create(
            Log.@default, data.appKey, new Dictionary<string, string> {
                {"device_model", SystemInfo.deviceModel}
              }
            .addOptAnd("country", deviceGeocoding.map(a => a.result.countryCode))
          ), data.storeId
        )
      );

    /// <summary>
    /// Vendor debug logging is switched on only when this log is at debug level; without an app id
    /// and key, PacketZoom is left uninitialized.
    /// </summary>
    void initPacketZoom() {
      var packetZoomOpt = AppPartCodeGenerated.PacketZoom;
      if (packetZoomOpt.valueOut(out var packetZoom)) {
        if (Log.d.isDebug()) {
          Log.d.debug($"{nameof(PZAndroid)}: enabling debug logs");
          PZAndroid.EnableDebugLogs();
          Log.d.debug($"Initializing {nameof(PZAndroid)}");
        }
        PZAndroid.Init(packetZoom.appId, packetZoom.apiKey);
      } else {
        if (Log.d.isDebug())
          Log.d.debug($"Not initializing {nameof(PZAndroid)} - app id/key not specified.");
      }
    }

    /// <summary>
    /// Shared end of both age-gate paths. It hands the cursor over to the screens by clearing the
    /// loader flag, and initializes data monetization with the consent's current value and the
    /// birth date. Then it calls the initialize callback; the computed age is only logged.
    /// </summary>
    void startInit(LORVARELAnalytics analytics, DateTime dateOfBirth, Act<DataCollectionConsent> initialize, DataCollectionConsent consent) {
      if (Log.d.isDebug())
        Log.d.debug($"[{nameof(Loader)}] Starting init");

      controllerMouseCursorInLoader.value = false;

      var age = DataCollectionConsent.calculateAge(dateOfBirth);
      ObroViaDataMonetization.init(
        consent.dataMonetizationAllowed.value,
        dateOfBirth, F.none<Gender>(),
        analytics,
        ObroViaAnalytics.androidAdvertisingIdClientInfo
      );

      if (Log.d.isDebug())
        Log.d.debug($"Player age: {age}");

      initialize(consent);
    }

    /// <summary>
    /// Session bookkeeping: it reads the previous session's data, reports retention, bootup and
    /// session events, and then keeps the stored last-activity time fresh.
    /// </summary>
    static void onBootup(LORVARELAnalytics analytics, Option<Age> playerAge, DataCollectionConsent lawSet, SessionNumber sessionNumber) {
      var lastSessionDataPV = PrefVal.player.custom(
        "last-session-data", F.none<LastSessionData>(), LastSessionData.serializedRW.opt()
      );

      // Defaults to the current time, so this session's time is used when no first bootup is
      // stored.
      var firstBootUpTime = PrefVal.player.dateTime("first-bootup-date", DateTime.Now);

      // The handler runs on every console show and registers the Loader entries each time.
      DConsole.instance.onShow += show => {
        var reg = show.registrarFor(nameof(Loader));
        reg.register(nameof(lastSessionDataPV), () => lastSessionDataPV);
        reg.register(nameof(firstBootUpTime), () => firstBootUpTime);
        reg.register(
          "CIBuildInfo",
          () =>
            $"{nameof(BuildInfo.CI_BUILD_REF)} = {BuildInfo.CI_BUILD_REF}\n" +
            $"{nameof(BuildInfo.CI_BUILD_REF_NAME)} = {BuildInfo.CI_BUILD_REF_NAME}\n" +
            $"{nameof(BuildInfo.CI_BUILD_ID)} = {BuildInfo.CI_BUILD_ID}\n" +
            $"{nameof(BuildInfo.CI_PIPELINE_ID)} = {BuildInfo.CI_PIPELINE_ID}\n" +
            $"{nameof(BuildInfo.CI_BUILD_NAME)} = {BuildInfo.CI_BUILD_NAME}\n" +
            $"{nameof(BuildInfo.CI_JOB_ID)} = {BuildInfo.CI_JOB_ID}\n" +
            $"{nameof(BuildInfo.BUILD_DATE)} = {BuildInfo.BUILD_DATE}\n"
        );
        reg.register(
          "Sprite Packer Build Texture Override", 
          () => Assets.Generated.SpritePackerBuildSettings.textureOverride
          );
        // One console button per level, each rewriting the stored timing log level.
        foreach (var l in new[] {Log.Level.DEBUG, Log.Level.INFO, Log.Level.WARN}) {
          reg.register(
            $"timing log level = {l}", () => timingLogLevel.strict.value = l
          );
        }
      };

      // ReSharper disable once ImplicitlyCapturedClosure
      var dataCollectionAllowed = lawSet.analyticsDataCollectionAllowed
        .map(allowed => allowed &&
                        // But for ios we also allow users that yet don't have the age
                        // set to true, in order to not break backwards compatibility
                        // for existing (older) users.
                        playerAge.fold(true, age => age.value >= Age.CONSENT_AGE)
        );
      dataCollectionAllowed.subscribe(
        NeverDisposeDisposableTracker.instance, collectData =>
                                                  FacebookCoreWrapper.instance.setLimitEventAndDataUsage(
                                                    !collectData
                                                  )
      );

      // Reports values from the previous session: the pref is only overwritten inside the periodic
      // callback below.
      analytics.report(
        new AE_Retention(
          firstBootUpTime.value,
          lastSessionDataPV.value.map(d => d.lastBootup)
        )
      );

      TextureSize.registerTextureConsole();

      analytics.report(
        new AE_Bootup(
          lastSessionDataPV.value, playerAge,
          F.none<Gender>()
        )
      );

      // Whole days since first bootup, floored: 36 hours gives 1. A session number too large for
      // int is clamped.
      analytics.report(
        new AE_FacebookSession(
          sessionNumber.no.toIntClamped(),
          (int) Math.Floor((DateTime.Now - firstBootUpTime.value).TotalDays)
        )
      );

      // Carries over the previous data, or starts fresh, with the bootup time set to now; the
      // timer below updates only the activity time.
      var lastSessionData = lastSessionDataPV.value.getOrElse(() => LastSessionData.now)
        .withLastBootup(DateTime.Now);
      const float UPDATE_TIME = 30;

      // Returning true keeps the timer repeating every 30 seconds for the app's lifetime.
      ASync.EveryXSeconds(UPDATE_TIME, () => {
        lastSessionData = lastSessionData.withLastActivity(DateTime.Now);
        if (Log.d.isDebug())
          Log.d.debug($"Setting last session data to: {lastSessionData}");
        lastSessionDataPV.value = lastSessionData.some();

        // Never stop this call, this will keep track of user being active in the app.
        return true;
      });
    }

    float sceneLoadRange => sceneLoadEnd - sceneLoadStart;

    float restLoadRange => 1 - sceneLoadEnd;

    /// <summary>
    /// Maps scene progress into the band: with 0.2 and 0.7, progress 0.5 gives 0.2 + 0.5 × 0.5 =
    /// 0.45.
    /// </summary>
    void sceneLoadProgress(float p) {
      slider.value = sceneLoadStart + (p * sceneLoadRange);
    }

    /// <summary>
    /// Count of loadProgress calls; each call uses the current value and then increments it.
    /// </summary>
    uint currentStep;

    /// <summary>
    /// The first call puts the bar at 0. A call at step n ≥ 1 puts it at sceneLoadEnd plus
    /// (n−1)/REST_TOTAL_STEPS of the remaining range. With sceneLoadEnd 0.7 and 10 stages, step 3
    /// gives 0.7 + 0.2 × 0.3 = 0.76. The status text changes only when one is given.
    /// </summary>
    void loadProgress(Option<string> statusText) {
      var step = currentStep;
      foreach (var text in statusText) status.text = text;
      slider.value = step == 0
        ? 0f
        : sceneLoadEnd + ((step - 1) / (float) REST_TOTAL_STEPS) * restLoadRange;
      if (Log.d.isDebug())
        Log.d.debug($"[{nameof(Loader)} {nameof(loadProgress)}] " +
                    $"{nameof(step)}={step} {nameof(slider)}={slider.value} " +
                    $"{statusText}"
        );
      currentStep += 1;
    }

    Duration configFetchMaxTime(bool hasCached) =>
      Duration.fromSeconds(hasCached ? waitForConfigsCachedS : waitForConfigsNotCachedS);

    static A unknownFlavor<A>() =>
      F.throws<A>(new ArgumentException($"Unknown game flavor: {FKRsGeneratedBuildInfo.flavor}"));

    /// <summary>
    /// AdvancedMoto uses "advanced-2" and Moto has no config version; every other flavor falls to
    /// the "fkrs-4" default.
    /// </summary>
    static Option<CfgVersionData> gameCfgVer {
      get {
        switch (FKRsGeneratedBuildInfo.flavor) {
          case GameFlavor.AdvancedMoto:
            return new CfgVersionData(
              new CfgVer("advanced-2"),
              AdvancedMotoGameConfig.subversion
            ).some();
          case GameFlavor.Moto:
            return F.none<CfgVersionData>();
          default:
            return new CfgVersionData(
              new CfgVer("fkrs-4"),
              FKRsGameConfig.subversion
            ).some();
        }
      }
    }

    /// <summary>
    /// Changes the shared default UI material, so every Graphic using it switches shader.
    /// </summary>
    static void setOptimizedDefaultUIShader(Shader shader) =>
      Graphic.defaultGraphicMaterial.shader = shader;

    /// <summary>
    /// Loads the main scene additively, moves the slider through the scene-load band, and logs
    /// timing at each progress threshold.
    /// </summary>
    IEnumerator loadMain() {
      status.text = texts.loadingMainScene;
      // One frame passes so the status text is drawn before loading starts.
      yield return null;

      var startTime = Time.realtimeSinceStartup;

      Duration reportStage() => Duration.fromSeconds(Time.realtimeSinceStartup - startTime);

      progressEvent(0, reportStage());

      var sceneLoad = SceneManager.LoadSceneAsync(mainScene.sceneName, LoadSceneMode.Additive);
      var progressEventI = 0;
      while (!sceneLoad.isDone) {
        // Several thresholds can be passed in one frame, so this loop drains them all; a jump from
        // 0.12 to 0.33 logs the 15% through 30% steps together. Thresholds that progress doesn't
        // reach before isDone are skipped, and 100% is logged after the loop.
        while (
          progressEventI < eventsOnProgress.Length &&
          sceneLoad.progress >= eventsOnProgress[progressEventI]
        ) {
          progressEvent(
            Mathf.RoundToInt(eventsOnProgress[progressEventI] * 100f),
            reportStage()
          );
          progressEventI++;
        }

        sceneLoadProgress(sceneLoad.progress);
        yield return null;
      }

      // Finished loading main scene
      progressEvent(100, reportStage());
    }

    /// <summary>
    /// Wraps the miscellaneous init in the MiscInit stage; the yield lets a frame pass after the
    /// stage starts.
    /// </summary>
    static IEnumerator mainLoaded(Main main, StageReporting<InitStageName> stageReporting) {
      stageReporting.start(InitStageName.MiscInit);
      yield return null;
      WaterSplash.init(main.splashGo, main.smokeGo);
      AudioPlayer.init(new AudioPlayer(main.audioBinding));
      initGiftiz();
      stageReporting.finish(InitStageName.MiscInit);
    }

    /// <summary>
    /// Text of the first entry for this stage, or None if no entry matches.
    /// </summary>
    Option<string> stageNameToText(InitStageName stageName) =>
      texts.stageTexts.collectFirst(t => (t.stage == stageName).opt(t.text));

    static void initGiftiz() {}

    /// <summary>
    /// Keeps start no greater than end: 0.8 and 0.6 become 0.6 and 0.6.
    /// </summary>
    public void OnValidate() {
      sceneLoadStart = Math.Min(sceneLoadStart, sceneLoadEnd);
      sceneLoadEnd = Math.Max(sceneLoadStart, sceneLoadEnd);
    }

    /// <summary>
    /// Inspector entry pairing an init stage with its status text.
    /// </summary>
    [Serializable]
    struct InitStageText { public InitStageName stage; public string text; }

    [Serializable]
    struct Texts {
      public InitStageText[] stageTexts;
      public string startInitialization, loadingMainScene, loaded;
    }
  }
}
