/*
 * Runs the start in two parts. Start starts the timing and asks the device for its location, then
 * goes on through afterGeocoding. initialize is a coroutine that loads the main scene while
 * configs are parsed and other fetches run alongside it. Each yield waits for one result, so the
 * game's init begins only once main, the configs and the promotion are ready. The loader tears
 * itself down only after both that init and the splash have finished, and then it calls the action
 * the init handed back.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Code;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.reliance.components;
using com.beltelor.ObroVia.tlp_adnet.views;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.ObroVia.utilities.packetzoom;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Init {
  /// <summary>
  /// The start: the loader asks the device where it is (waiting at most waitForLocalGeocodingTimeout),
  /// and goes on with its legal gates. Then, while the splash logos show, it loads the main scene,
  /// gets the configs and starts the game through <see cref="InitializationController"/>, moving
  /// the progress bar with each stage. Once the game is ready and the logos have been shown, the
  /// loader goes away and the game shows its first screen.
  /// </summary>
  public partial class Loader {
    /// <summary>
    /// total is started before any other step runs.
    /// </summary>
    public void Start() {
      total.Start();
      registerTime(nameof(Start), Duration.zero);
      initPacketZoom();
      // Runs only when packetZoomUsed holds a value. With None, PacketZoom is left as it is.
      foreach (var used in packetZoomUsed) PZAndroid.SetEnabled(used);

      // The loader's scene is captured now, so that it can be unloaded later, whichever geocoding
      // branch runs.
      var loaderScene = gameObject.scene;
      // A timeout ends the wait after waitForLocalGeocodingTimeout seconds. Both branches go on to
      // afterGeocoding: the timeout branch passes None.
      DeviceGeocodingResult.fetch().timeout(Duration.fromSeconds(waitForLocalGeocodingTimeout)).onComplete(
        timedOut => {
          if (Log.d.isInfo()) Log.d.info($"The device told no location in {timedOut.seconds}s, going on without it");
          afterGeocoding(F.none<DeviceGeocodingResult>(), loaderScene);
        },
        deviceGeocoding => afterGeocoding(deviceGeocoding, loaderScene)
      );
    }

    IEnumerator initialize(
      InitData initData, Promise<Fn<CurrentScreenInfo>> screenDataP, Scene loaderScene,
      DataCollectionConsent lawSet, GamePrefs gamePrefs, Future<Unit> splashAnimations
    ) {
      var analytics = initData.analytics;
      var log = Log.@default;
      ITiming timing = new Timing(log, timingLogLevel.strict.value);
      var sessionNumber = SessionNumber.next();
      var tracker = new DisposableTracker();
      // The lambda given to InitializationController.init reads this flag, so it reports loading
      // as ongoing until the end of this method sets it.
      var initFinished = false;

      slider.gameObject.SetActive(true);
      loadProgress(texts.startInitialization.nonEmptyOpt());
      var stageReporting = new StageReporting<InitStageName>(
        stage => loadProgress(stageNameToText(stage)),
        (stage, duration) => registerTime($"Stage {stage}", duration)
      );

      // Both fetches start before the main scene loads, so they run while it loads. ipGeocoding is
      // read only later, through a lambda.
      var ipGeocoding = ServerIPGeocodingResult.fetch();
      var ggPromotionF = GreedyGamePromotion.fetch();

      yield return loadMain();
      var loadedMainScene = SceneManager.GetSceneByName(mainScene.sceneName);
      SceneManager.SetActiveScene(loadedMainScene);
      // The main scene is made active before its roots are searched. First throws if no root holds
      // a Main.
      var main = loadedMainScene.GetRootGameObjects().Select(root => root.GetComponentInChildren<Main>()).First(m => m);

      // The parsing coroutine completes configsP. configsF is awaited only after mainLoaded, so
      // parsing overlaps main's setup.
      var configsF = Future<ObroViaLoader.ParseConfigsStageResult<GameConfigCommon, IImmediateConfig>>.async(out var configsP);
      ASync.StartCoroutine(ObroViaLoader.parseConfigsStage(
        () => DefaultGameConfigs.common, gameConfig(main.gameData), configFetchMaxTime,
        Duration.fromSeconds(waitForBackgroundFetchForCaching), log, configsP
      ));

      yield return mainLoaded(main, stageReporting);
      // These waits make configsF.value and ggPromotionF.value hold their results before init
      // reads them below.
      yield return configsF.coroutineWait();
      yield return ggPromotionF.coroutineWait();
      // The config server names no experiment that the player is in.
      initData.experimentNameP.complete(F.none<string>());

      var playerAge = lawSet.age.value;
      onBootup(analytics, playerAge, lawSet, sessionNumber);

      // InitializationController completes this promise with an action. That action runs only at
      // the very end, after the loader has cleared itself away.
      var onInitializationFinishedF = Future<Action>.async(out var onInitializationFinishedP);
      yield return InitializationController.init(
        tracker, stageReporting, main, configsF.value.get, analytics, analyticsSettings, timing, log,
        main.canvasCamera, controllerMouseCursor, controllerMouseCursorInScreens, playerAge,
        () => !initFinished, initData.sweetPricing, ggPromotionF.value.get, onInitializationFinishedP,
        screenDataP, initData.deviceGeocoding, () => ipGeocoding.value,
        F.lazy(() => Resources.Load<TLPAdNetBannerAdView>(nameof(TLPAdNetBannerAdView)).clone()),
        F.lazy(() => Resources.Load<TLPAdNetInterstitialAdView>(nameof(TLPAdNetInterstitialAdView)).clone()),
        lawSet, sessionNumber, gamePrefs, RelianceAPI.create()
      );
      // Both waits must pass: the game's init has finished and the splash logos have finished,
      // whichever comes last.
      yield return onInitializationFinishedF.coroutineWait();
      yield return splashAnimations.coroutineWait();

      foreach (var text in texts.loaded.nonEmptyOpt()) status.text = text;
      slider.value = 1;
      registerTime("Loaded", Duration.zero);
      // From here on, the lambda given to init reports that loading is over.
      initFinished = true;
      AppAbandonObserver.loadingFinished();

      // Main's canvas is published before the loader's own canvas is hidden and its scene is
      // unloaded.
      canvasRx.value = main.canvas;
      canvas.gameObject.SetActive(false);
      loaderAudioListener.enabled = false;
      // The unload is not awaited; the game's action runs right after it starts.
      SceneManager.UnloadSceneAsync(loaderScene);
      onInitializationFinishedF.value.get();
    }

    /// <summary>The game config of the build's flavor: its document on the config server and its defaults.</summary>
    static ObroViaLoader.RemoteConfig<IImmediateConfig> gameConfig(DataForGameType gameData) {
      // The path is "<version>/<subversion>.json": for example, version 3 and subversion 2 give
      // "3/2.json". With no config version, unknownFlavor is called instead.
      var path = gameCfgVer.fold(unknownFlavor<string>, v => $"{v.version.value}/{v.subversion.value}.json");
      // AdvancedMoto and taxi share one config kind, and FKRs and pony share the other.
      switch (FKRsGeneratedBuildInfo.flavor) {
        case GameFlavor.AdvancedMoto:
        case GameFlavor.taxi:
          return new ObroViaLoader.RemoteConfig<IImmediateConfig>(
            path, AdvancedMotoGameConfig.parser.map(c => (IImmediateConfig) c), () => DefaultGameConfigs.advanced
          );
        case GameFlavor.FKRs:
        case GameFlavor.pony: {
          // The FKR flavors expect the game data asset to be a DataForGameTypeFKR.
          var fkr = gameData.cast().to<DataForGameTypeFKR>();
          return new ObroViaLoader.RemoteConfig<IImmediateConfig>(
            path, FKRsGameConfig.parser.map(c => (IImmediateConfig) c),
            () => fkr.fkrDefaultConfigOverride.value.fold(
              () => DefaultGameConfigs.fkrs(fkr.baseCarWinningChanceOpt.value, fkr.guaranteedCarWinningAfterOpt.value),
              so => new FKRsGameConfig(so.cfgData)
            )
          );
        }
        // Moto, and any value outside the named flavors, has no config here.
        default:
          return unknownFlavor<ObroViaLoader.RemoteConfig<IImmediateConfig>>();
      }
    }
  }
}
