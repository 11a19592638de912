/*
 * Runs game startup as a coroutine split into reported stages: it first brings up the ObroVia
 * core, the in-app purchase store, pricing and cross-promotion config, then derives reactive
 * purchase flags (ads disabled, operation mode, unlocked features), builds the models, the dialog
 * factory and the ad subsystem, and finally hands everything to the main controller for the
 * build's flavor. Each stage is wrapped in stageReporting start/finish calls and followed by a
 * yield, so the work is spread over several frames. The store is optional, and when it is absent
 * every purchase-derived flag falls back to a constant false. Debug console handlers registered
 * along the way expose the computed flags and some test dialogs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.GameType;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.enums;
using Assets.Code.Utils;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Components.MouseCursor;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Data;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.ObroVia.Purchases;
using com.beltelor.ObroVia.reliance;
using com.beltelor.ObroVia.sweet_pricing;
using com.beltelor.ObroVia.tlp_adnet.views;
using com.beltelor.ObroVia.tlpiab;
using com.beltelor.ObroVia.tlpiab.subscriptions;
using com.beltelor.ObroVia.u3d_gps_bridge;
using com.beltelor.ObroVia.user_consent;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Platform;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.u3d_gps_bridge;
using Code;
using com.beltelor.LORVARELLib.dispose;
using Assets.modules.screen_controller;
using Assets.modules.module_sounds;
using UnityEngine;
using RateUs = Assets.Code.Screens.RateUs;

namespace Assets.Code.Init {
  public static class InitializationController {
    /// <summary>
    /// The caller must iterate this enumerator to run startup. Its last step yields the enumerator
    /// returned by the flavor controller's init, so whatever drives this coroutine also has to run
    /// that nested enumerator.
    /// </summary>
    public static IEnumerator init(
      IDisposableTracker tracker,
      StageReporting<InitStageName> stageReporting,
      Main main,
      ObroViaLoader.ParseConfigsStageResult<
        GameConfigCommon, IImmediateConfig
      > parseConfigsStage,
      LORVARELAnalytics analytics,
      LORVARELAnalyticsSettings analyticsSettings,
      ITiming timing,
      ILog log,
      Camera canvasCamera,
      ControllerMouseCursor.Init controllerMouseCursor,
      IRxRef<bool> cmcInScreens,
      Option<Age> playerAge,
      ScreenController<
        GameUsableScreen, ScreenEvent, ScreensEnum
      >.IgnoreBackClicks ignoreBackClicks,
      Option<SweetPricingInit> sweetPricingInit,
      Option<GreedyGamePromotion.Init> ggPromotion,
      Promise<Action> onInitializationFinishedP,
      Promise<Fn<CurrentScreenInfo>> screenDataP,
      Option<DeviceGeocodingResult> deviceGeocoding,
      Fn<Option<ServerIPGeocodingResult>> getCurrentIPGeocoding,
      LazyVal<TLPAdNetBannerAdView> bannerAdView,
      LazyVal<TLPAdNetInterstitialAdView> interstitialViewLazy,
      DataCollectionConsent lawSet,
      SessionNumber sessionNumber,
      global::Code.GamePrefs gamePrefs,
      IRelianceAPI relianceApi
    ) {
      var gameData = main.gameData;
      var packageManager = PlatformPackageManager.packageManager;
      // The stage start is reported first and the yield follows it, so the heavy work begins on
      // the next frame.
      stageReporting.start(InitStageName.InitObroVia);
      yield return null;

      var lorvarelCfgSubsystem = parseConfigsStage.lorvarelCfgSubsystem;
      // The config subsystem is started before initObroVia takes its future, so ObroVia may
      // receive a config that is still loading.
      lorvarelCfgSubsystem.tryInit();
      var obroVia = initObroVia(
        lorvarelCfgSubsystem.future, analytics, analyticsSettings, timing
      );

      ImmutableArray<IAP> iaps;
      using (timing.frameScope("iaps")) {
        // Without a store in the build info this stays empty, and every later IAP-based value then
        // has nothing to observe.
        iaps = GeneratedBuildInfo.iapStore
          .fold(ImmutableArray<IAP>.Empty, store => 
            gameData.allIAPs(store).Select(_ => _.iap).ToImmutableArray()
          );
      }

      Option<SweetPricingInitialized> sweetPricing;
      using (timing.frameScope("sweetpricing")) {
        // This is None when there is no store, when no pricing init was passed, or when the
        // conversion to the initialized form yields None.
        sweetPricing = GeneratedBuildInfo.iapStore.flatMap<SweetPricingInitialized>(
          store => sweetPricingToInitialized(store, sweetPricingInit, iaps)
        );
        if (Log.d.isDebug()) Log.d.debug($"SweetPricing = {sweetPricing}");
      }

      Option<ITLPIAB> iabOpt;
      using (timing.frameScope("iab")) {
        // The IAB exists only when the build has a store. Every purchase query below treats a
        // missing IAB as "not purchased".
        iabOpt = GeneratedBuildInfo.iapStore.map(store => TLPIAB.create(
          analytics, PurchasesInitPart.iabOptions(store),
          iaps, sweetPricing, store
        ));
      }

      // This returns None when there is no IAB, so callers that flatten the result simply drop
      // that IAP.
      Option<IRxVal<bool>> isPurchased(IAP iap) =>
        iabOpt.map(iab => iab.isPurchased(iap));

      IEnumerable<IRxVal<bool>> carCurrencyIaps(DataForGameTypeFKR fkr) =>
        fkr.currencyModule.allCurrencyIaps.SelectMany(iap => isPurchased(iap).asEnum());

      ImmutableArray<IAP> adDisablingIaps() {
        // In ralletec builds, a true IAP_StopAds remote flag makes every IAP disable ads. Parse
        // errors are only logged and fall back to the per-IAP flag below.
        if (Parts.ralletec) {
          var stopAds = relianceApi.configs.parseBool("IAP_StopAds");
          foreach (var error in stopAds.leftValue) Log.d.error(error);
          if (stopAds.rightValue.exists(_ => _)) return iaps;
        }
        // Otherwise only IAPs flagged onPurchaseDisablesAds are counted. This also applies when
        // the remote flag is false, missing or unparsable.
        return iaps.Where(iap => iap.onPurchaseDisablesAds).ToImmutableArray();
      }

      // The beltarix and ralletec variants never get a subscription handler. The handler is also
      // absent when there is no store or no factory, and then subscriptionActive stays false.
      var subscriptionHandlerOpt =
        Parts.beltarix || Parts.beltarix_with_mopub_mediation || Parts.ralletec
        ? Option<ISubscriptionHandler>.None 
        : iabOpt.flatMap(iab =>
          SubscriptionHandler.factory.map(
            factory => factory(
              iab, "lorvarelKids", gameData.gameIAPs.subscriptionPlans.plans, analytics
            )
          )
        );
      // When there is no handler, a cached constant false stands in, so consumers can always
      // observe a value.
      var subscriptionActive = subscriptionHandlerOpt.fold(
        RxVal.cached(false), _ => _.subscriptionActive
      );

      IDelayedInitSubsystem<TLPXPromoStatefulConfig> xPromoConfig;
      using (timing.frameScope("xpromo_config")) {
        // The persisted flag defaults to true. It is cleared once the stateful cross-promo config
        // completes, so only the first computation ever sees true.
        var firstXPromoInit = PrefVal.player.boolean("firstXPromoLoad", true);
        // The first-load flag and the subscription state are passed as functions, so they are read
        // when the config is mapped rather than now.
        xPromoConfig = createStatefulXPromoConfig(
          parseConfigsStage.lorvarelXPromoCfgSubsystem,
          analytics,
          deviceGeocoding, getCurrentIPGeocoding,
          () => firstXPromoInit.value,
          packageManager, () => subscriptionActive.value);
        xPromoConfig.future.onComplete(_ => firstXPromoInit.value = false);
      }

      initChartboost();

      stageReporting.finish(InitStageName.InitObroVia);

      stageReporting.start(InitStageName.ModelsInit);
      yield return null;

      // This is true when any ad-disabling IAP is in the purchased state. adDisablingIaps is
      // evaluated once here, so in ralletec builds the remote flag is read only at this point.
      var noAdsIsPurchased = iabOpt.fold(
        RxVal.cached(false), iab => RxValOps.anyOf(
          adDisablingIaps().Select(iap => iab.getState(iap).isPurchasedBool()),
          true
        )
      );

      // In the listed variants, ads are disabled by a no-ads purchase or an active subscription.
      // In every other build ads count as always disabled.
      var adsDisabled = Parts.obrovia_ads || Parts.ralletec || Parts.beltarix || Parts.beltarix_with_mopub_mediation
        ? noAdsIsPurchased.zip(subscriptionActive, F.or2)
        : RxVal.cached(true);

      // The mode comes from the ad state: when ads are disabled it is RewardedOnly if the game
      // data keeps rewarded ads enabled and NoAds if not, and otherwise it is Normal. A debug
      // override stored in player prefs, when set, takes precedence over this.
      IRxVal<OperationMode> operationMode() {
        var debugOverrideOpt = PrefVal.player.create(
          $"{nameof(OperationMode)}overrideOpt",
          Option<OperationMode>.None,
          PrefValRW.opt(LORVARELAdsInitializer.operationModeRW)
        );
        var modeFromAds = adsDisabled.map(disabled =>
          disabled
            ? gameData.rewardedAdsAlwaysEnabled ? OperationMode.RewardedOnly : OperationMode.NoAds
            : OperationMode.Normal
        );
        // The handler is added to onShow, so the override control is registered each time the
        // console is shown.
        DConsole.instance.onShow += dc => {
          dc.registrarFor($"{nameof(OperationMode)} override").registerEnumOpt(
            "Mode", debugOverrideOpt, EnumUtils.GetValues<OperationMode>()
          );
        };
        return debugOverrideOpt.zip(modeFromAds, (debugOverride, md) => debugOverride.getOrElse(md));
      }

      // This is called once. Each call creates its own pref binding and adds another console
      // handler.
      var mode = operationMode();

      IRxRef<bool> purchasedAll;
      IRxVal<bool> firstBoughtIt;
      IRxVal<bool> aCurrencyBoughtIt;
      UnlockedFeatures unlocked;
      IRxVal<bool> removeAds;

      using (timing.frameScope("misc")) {
        // The ALL_CONTENT_UNLOCKED define makes this an in-memory constant true. Otherwise it is
        // the persisted "purchased-all" pref, which defaults to false and can be toggled from the
        // debug console.
        purchasedAll = Defines.ALL_CONTENT_UNLOCKED
          ? (IRxRef<bool>) RxRef.a(true)
          : PrefVal.player.boolean("purchased-all", false);
        // This is true once the full-game IAP is purchased, and constant false without a store.
        firstBoughtIt = iabOpt.fold(
          RxVal.cached(false), iab => iab.isPurchased(gameData.gameIAPs.fullGame)
        );
        // Any one of these is enough: the purchased-all flag, the full-game purchase, or an active
        // subscription.
        aCurrencyBoughtIt = RxValOps.anyOf(
          new IRxVal<bool>[] { purchasedAll, firstBoughtIt, subscriptionActive }, true
        );

        // The immediate config's unlock-next-world setting, when present, overrides the game data
        // default.
        unlocked = new UnlockedFeatures(
          aCurrencyBoughtIt,
          Defines.PRO,
          Defines.ALL_WORLDS_UNLOCKED,
          gameData.weeklyWorldUnlockEnabled,
          Application.platform,
          parseConfigsStage.immediateConfigs.gameCommon.unlockNextWorldUponFinishingLastLevelOfCurrentWorld.getOrElse(
            gameData.unlockNextWorldUponFinishingLastLevelOfCurrentWorld
          ),
          mode
        );

        // Ads are removed by anything that unlocks content, by the no-ads IAP, or, for FKR game
        // data, by any of its currency IAPs. Entries that are None without a store are flattened
        // away. For example, non-FKR data with no store leaves only aCurrencyBoughtIt.
        removeAds = RxValOps.anyOf(
          new[] { aCurrencyBoughtIt.some(), isPurchased(gameData.gameIAPs.noAds) }
            .Concat(F.opt(main.gameData as DataForGameTypeFKR).map(carCurrencyIaps).extract())
            .flatten(),
          true
        );

        // Iterating the Option runs the body only when a promotion was passed. It sets the static
        // textures used by billboards and coins.
        foreach (var promotion in ggPromotion) {
          GreedyGameBillboard.textures = promotion.billboardTextures;
          GreedyGameCoin.textures = promotion.coinTextures;
        }
      }

      var gameCommon = parseConfigsStage.immediateConfigs.gameCommon;
      var gameConfig = parseConfigsStage.immediateConfigs.game;

      // This is present only when the game data has customization data and the game config is an
      // FKRsGameConfig with car customization. Otherwise it is None.
      var customizationInitData = gameData.customizationData
        .map(_ => _.customizationPrefabs.carParts.strict)
        .zip(
          F.opt(gameConfig as FKRsGameConfig).flatMap(cfg => cfg.carCustomization),
          (carPartBindings, cfg) => new ModelsInitPart.CustomizationInitData(
            cfg, CarPartModels.createSharedModels(carPartBindings, cfg.partUnlocksForAllCarsCfg)
          )
        );

      var carSkinFactory = CarsSkinModel.createFactory(customizationInitData, unlocked.unlockedAllWorldsAndCars);

      // Both sign-in flags are false when the GPS bridge part is absent.
      var gpsBinding = GpsBinding.create(
        AppPartCodeGenerated.U3dGpsBridge.fold(
          false, _ => _.onGpsLaunchTryToSignInAutomatically
        ),
        AppPartCodeGenerated.U3dGpsBridge.fold(false, _ => _.firstTimeSignInInteractively)
      );

      ModelsInitPart modelsInitPart;
      using (timing.frameScope("ModelsInitPart")) {
        modelsInitPart = new ModelsInitPart(
          gameData,
          iabOpt.map(_ => _.upcast<ITLPIAB, IAPStateProvider>()),
          removeAds,
          obroVia.analytics,
          timing,
          ggPromotion,
          unlocked,
          customizationInitData,
          carSkinFactory,
          gameCommon.worldsDisplayMode,
          gamePrefs,
          gpsBinding,
          main.leaderboardsAchievementsSO.leaderboardsAchievementsOpt.value.map(_ => _.achievements)
        );
      }

      LazyVal<DialogFactory> dialogFactoryL;
      using (timing.frameScope("DialogFactory")) {
        // The dialog factory is not built until something first forces the lazy value.
        dialogFactoryL = F.loggedLazy(
          "DialogFactory",
          () => new DialogFactory(main.canvasForeground, main.gameData.gamePrefabs.dialogPrefab)
        );
      }
      // Rate-us receives the lazy factory, so initializing it does not create any dialogs yet.
      main.rateUs.init(obroVia.lorvarelConfig, gameCommon, dialogFactoryL, main.rateUsMascot);

      stageReporting.finish(InitStageName.ModelsInit);
      yield return null;

      stageReporting.start(InitStageName.LORVARELAdsInit);
      AdsSubsystem adsSubsystem;
      // The ad source depends on the partner variant: beltarix, reliance mediation for ralletec, or
      // LORVAREL ads configured from the immediate configs.
      if (Parts.beltarix || Parts.beltarix_with_mopub_mediation) {
        // Mediation is turned off unless this is the variant with mopub mediation.
        adsSubsystem = new AdsSubsystem(BeltarixApi.init(sessionNumber.isFirst, turnOffMediation: !Parts.beltarix_with_mopub_mediation));
      }
      else if (Parts.ralletec) {
        adsSubsystem = new AdsSubsystem(relianceApi.mediation(mode, analytics));
      }
      else {
        adsSubsystem = new AdsSubsystem(parseConfigsStage.immediateConfigs.initLORVARELAds(
          obroVia, timing,
          new AdTargetingData(
            Option<Gender>.None,
            playerAge,
            lawSet.adTargetingDataCollectionAllowed.value
          ),
          bannerAdView, interstitialViewLazy, log, 
          obroVia.analytics, mode
        ));
      }
      var lorvarelAds = adsSubsystem.lorvarel;
      // Iterating the Option runs only when a LORVAREL ads subsystem exists. It is started here
      // only when initLORVARELAdsAtNthLevelLoad is 0, and otherwise it is left uninitialized at
      // this point.
      foreach (var subsystem in lorvarelAds) {
        if (parseConfigsStage.immediateConfigs.gameCommon.init.initLORVARELAdsAtNthLevelLoad == 0) {
          if (log.isDebug()) log.debug("Trying to init LORVARELAds at load");
          subsystem.tryInit();
        }
      }

      stageReporting.finish(InitStageName.LORVARELAdsInit);
      yield return null;

      using (timing.frameScope("register to dconsole")) {
        // The registered closures read the current reactive values each time the console queries
        // them.
        DConsole.instance.onShow += dc => {
          var registrar = dc.registrarFor(nameof(InitializationController));
          registrar.registerToggle(nameof(purchasedAll), purchasedAll);
          registrar.register(
            $"{nameof(ModelsInitPart.somethingEverPurchased)}?",
            () => modelsInitPart.somethingEverPurchased
          );
          registrar.register($"{nameof(noAdsIsPurchased)}?", () => noAdsIsPurchased);
          registrar.register($"{nameof(adsDisabled)}?", () => adsDisabled);
          registrar.register($"{nameof(OperationMode)}?", () => mode);
        };

        registerToDConsole(main, log, dialogFactoryL);
      }

      // This subject reaches the main controller through the init args, so screen events have a
      // single shared stream.
      var screenControllerEventSubject = new Subject<ScreenEvent>();

      var mainCommonArgs = new MainControllerCommonArgs(
        tracker, stageReporting, timing, gameData, main.background,
        main.menuTerrain, new BackgroundMusicPlayer(gameData.defaultBackgroundMusic.clip, 
          gameData.defaultBackgroundMusic.volume, 
          main.backgroundAudio), modelsInitPart, canvasCamera, 
        controllerMouseCursor, cmcInScreens, main.gyroBackgroundParent, 
        main.mainCamera, onInitializationFinishedP, screenDataP, subscriptionActive, 
        main.carMaterialFactory, carSkinFactory, 
        main.defaultCarDriveAudio, lawSet
      );
      // This bundles every startup product for the flavor controller, including the IAB, the ads
      // subsystem, the config subsystems, the shared flags and the reliance API.
      var mci = new MainControllerInitArgs(
        main.screens,
        iabOpt,
        main.rateUs,
        main.additionalButtonsPanel,
        main.offerwallButtonPositions,
        unlocked,
        obroVia.analytics,
        adsSubsystem,
        lorvarelCfgSubsystem,
        parseConfigsStage.immediateConfigs.gameCommon,
        dialogFactoryL,
        xPromoConfig,
        screenControllerEventSubject,
        mainCommonArgs,
        ignoreBackClicks,
        ggPromotion, 
        main.loadingCoverBinding, 
        subscriptionHandlerOpt,
        adsDisabled,
        gpsBinding, 
        main.canvas.transform, 
        relianceApi, 
        main.leaderboardsAchievementsSO.leaderboardsAchievementsOpt.value
      );

      // Only ralletec builds overlay remote reliance configs onto the FKR config, and only the
      // default flavor uses this.
      FKRsGameConfig withConfigOverride(FKRsGameConfig fkrConfig) =>
        Parts.ralletec ? fkrConfig.data.override_(relianceApi.configs) : fkrConfig;

      // Only taxi and pony get their own controllers. Every other flavor is treated as FKRs, and
      // only that branch applies the config override.
      switch (FKRsGeneratedBuildInfo.flavor) {
        case GameFlavor.taxi: {
          yield return MainControllerAdvanced.init(
            mci,
            parseConfigsStage.immediateConfigs.game.cast().to<AdvancedMotoGameConfig>(),
            main.gameData.cast().to<DataForGameTypeAdvanced>()
          );
          break;
        }
        case GameFlavor.pony:
          yield return MainControllerPony.init(
            mci,
            main.gameData.cast().to<DataForGameTypePony>()
          );
          break;
        default: {
          yield return MainControllerFKRs.init(
            mci,
            withConfigOverride(parseConfigsStage.immediateConfigs.game.cast().to<FKRsGameConfig>()),
            main.gameData.cast().to<DataForGameTypeFKR>()
          );
          break;
        }
      }
    }

    /// <summary>
    /// Maps the stateless cross-promo config, once it is available, into a stateful one. Each app
    /// button records whether this is the first load and whether the app is installed, and the
    /// buttons are then filtered against the subscriber and whitelist rules.
    /// </summary>
    static IDelayedInitSubsystem<TLPXPromoStatefulConfig> createStatefulXPromoConfig(
      IDelayedInitSubsystem<TLPXPromoConfig> lorvarelXPromoCfgSubsystem,
      LORVARELAnalytics analytics,
      Option<DeviceGeocodingResult> deviceGeocoding,
      Fn<Option<ServerIPGeocodingResult>> getCurrentIPGeocoding,
      Fn<bool> firstXPromoInit,
      IPlatformPackageManager packageManager,
      Fn<bool> subscriberToLorvarelKids) {
      return lorvarelXPromoCfgSubsystem.map("TLPXPromoStateful", statelessConfig => {
        var geocodingRequired = false;

        // The device geocoding result is used when present, and the current IP geocoding result
        // otherwise.
        var masterGeocoding = deviceGeocoding.map(_ => _.result) || getCurrentIPGeocoding().map(_ => _.result);

        var statefulConfig = new TLPXPromoStatefulConfig(
          statelessConfig.apps
            .Select(statelessButtonSettings => new XPromoGridButtonStatefulSettings(
              statelessButtonSettings, firstXPromoInit(),
              packageManager.hasAppInstalled(statelessButtonSettings.bundleIdentifier)
            ))
            .Where(buttonSettings => {
              // Subscribers keep only non-ad buttons, while non-subscribers keep only buttons for
              // apps that are not installed. A kept button must also pass its country whitelist,
              // which is rejected when there is no geocode, and its app whitelist, which must
              // contain this build's bundle identifier. A missing whitelist passes.
              if (subscriberToLorvarelKids() ? !buttonSettings.gridButtonSettings.isAd : !buttonSettings.isInstalled) {
                return buttonSettings.gridButtonSettings.countryWhitelist.fold(
                    true, whitelist => {
                      // This is set only when a candidate button actually has a country whitelist,
                      // so the analytics event below fires only when geocoding mattered.
                      geocodingRequired = true;
                      return masterGeocoding.fold(false, geo => whitelist.Contains(geo.countryCode));
                    }
                  ) &&
                  buttonSettings.gridButtonSettings.appWhitelist.fold(
                    true, whitelist => whitelist.Contains(GeneratedBuildInfo.bundleIdentifier)
                  );
              }
              return false;
            })
            .ToImmutableArray(),
          statelessConfig.shared
        );

        // count number of attempts where we requested geocode, but did not have it
        if (geocodingRequired && masterGeocoding.isNone) {
          // This is reported at most once per mapping, however many buttons were dropped. For
          // example, one uninstalled app with a country whitelist and no geocode is dropped and
          // triggers one event.
          analytics.report(new AE_Generic(AE_Generic.Kind.AdvancedNoGeocoding));
        }
        // The result is always Some, even when every button was filtered out.
        return statefulConfig.some();
      });
    }

    static Option<SweetPricingInitialized> sweetPricingToInitialized(
      IAP.Store store,
      Option<SweetPricingInit> sweetPricingInitOpt,
      ImmutableArray<IAP> iaps
    ) {
      // In the editor, the agent is replaced with an editor-created one while the store id is
      // kept. If no editor agent can be created, the result is None.
      return (
        Application.isEditor
          ? sweetPricingInitOpt.SelectMany(
            original => com.beltelor.ObroVia.sweet_pricing.EditorSweetPricingCreator.maybeCreateFrom(original.agent, iaps), 
            (original, editor) => new SweetPricingInit(
              editor, original.storeId
            )
          )
          : sweetPricingInitOpt
      ).flatMap(_ => _.toInitialized(store, iaps));
    }

    /// <summary>
    /// Adds a console handler that runs each time the console is shown. It registers a rate-us
    /// trigger, a one-button info dialog and a chain of dialogs for manual testing.
    /// </summary>
    static void registerToDConsole(
      Main main,
      ILog log,
      LazyVal<DialogFactory> dialogFactoryL
    ) {
      DConsole.OnShow onShow = dc => {
        {
          var dconsoleRegistrar = dc.registrarFor("DialogFactory");
          dconsoleRegistrar.register($"Show {nameof(RateUs)}", () => main.rateUs.show(true));
          dconsoleRegistrar.register("Short info dialog", () => dialogFactoryL.strict.createShortInfo(
            "Works fine!",
            "Close", ModalDialog.ButtonType.NEGATIVE,
            new Vector2()
          ));

          dconsoleRegistrar.register("Chained dialog", () => {
            // The factory is forced once and then captured by every nested step, so the whole
            // chain shares one dialog pool.
            var dialogFactory = dialogFactoryL.strict;
            // Each "Next" button opens the following step. Step 4 asks for text input, and Step 5
            // logs that input and shows it.
            ModalDialog.run(
              "Step 1",
              F.these(
                new ModalDialog.ButtonData("Close", ModalDialog.ButtonType.NEGATIVE, null),
                new ModalDialog.ButtonData("Next", ModalDialog.ButtonType.POSITIVE, new ModalDialog.BA_Code(() =>
                  ModalDialog.run(
                    "Step 2",
                    F.these(
                      new ModalDialog.ButtonData("Close", ModalDialog.ButtonType.NEGATIVE, null),
                      new ModalDialog.ButtonData("Next", ModalDialog.ButtonType.POSITIVE, new ModalDialog.BA_Code(() =>
                        ModalDialog.run(
                          "Step 3",
                          F.these(
                            new ModalDialog.ButtonData("Close", ModalDialog.ButtonType.NEGATIVE, null),
                            new ModalDialog.ButtonData("Next", ModalDialog.ButtonType.POSITIVE, new ModalDialog.BA_Code(() =>
                              ModalInputDialog.runInput(
                                "Step 4",
                                "Input things",
                                F.these(
                                  new ModalInputDialog.ButtonData("Close", ModalDialog.ButtonType.NEGATIVE, null),
                                  new ModalInputDialog.ButtonData(
                                    "Next", ModalDialog.ButtonType.POSITIVE,
                                    input => new ModalDialog.BA_Code(() => {
                                      log.debug(
                                        $"Dialog input: {input}"
                                      );
                                      ModalDialog.run(
                                        $"Step 5\n\n{input}",
                                        new ModalDialog.ButtonData("Close", ModalDialog.ButtonType.POSITIVE, null)
                                          .thiz().t<ModalDialog.ButtonData>(),
                                        dialogFactory.pool, ModalDialog.BA_NoOp.instance
                                      );
                                    })
                                  )
                                ),
                                dialogFactory.pool, ModalDialog.BA_NoOp.instance
                              )
                            ))
                          ),
                          dialogFactory.pool, ModalDialog.BA_NoOp.instance
                        )
                      ))
                    ),
                    dialogFactory.pool, ModalDialog.BA_NoOp.instance
                  )
                ))
              ),
              dialogFactory.pool, ModalDialog.BA_NoOp.instance
            );
          });
        }
      };
      DConsole.instance.onShow += onShow;
    }

    /// <summary>
    /// Builds the ObroVia core inside its own timing scope. It also sets the static analytics used
    /// by AnalyticsOnTrigger, so anything that reports through that static must run after this
    /// call.
    /// </summary>
    static com.beltelor.ObroVia.ObroVia initObroVia(
      Future<LORVARELConfig> lorvarelConfig,
      LORVARELAnalytics analytics,
      LORVARELAnalyticsSettings analyticsSettings,
      ITiming timing
    ) {
      timing.openScope("initObroVia");
      var obroVia = new com.beltelor.ObroVia.ObroVia(
        false, lorvarelConfig, analytics, analyticsSettings, timing.some(), -1
      );
      AnalyticsOnTrigger.analytics = obroVia.analytics;
      timing.closeScope();
      return obroVia;
    }

    static void initChartboost() {
    }
  }
}
