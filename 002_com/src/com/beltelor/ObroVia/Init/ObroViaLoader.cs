using System;
using System.Collections;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.tlp_adnet.views;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using static com.beltelor.LORVARELLib.Configuration.Config;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using ConfigServer;
using UnityEngine;

namespace com.beltelor.ObroVia.Init {
  /// <summary>
  /// The loader's part of the framework: getting the configs from the maker's config server. The
  /// game's own config is waited for while the game loads; the last one fetched is kept, and the
  /// built-in defaults apply until one was ever fetched. The common config is built in. The
  /// framework's config and the cross promotion config come later, as delayed subsystems.
  /// </summary>
  public static class ObroViaLoader {
    public static readonly Duration
      DEFAULT_WAIT_FOR_BACKGROUND_FETCH_FOR_CACHING = Duration.fromSeconds(2),
      DEFAULT_WAIT_FOR_CONFIGS_NOT_CACHED = Duration.fromSeconds(5),
      DEFAULT_WAIT_FOR_CONFIGS_CACHED = Duration.fromSeconds(1);

    /// <summary>A document of the config server: where it is, how it is read and what applies without it.</summary>
    public sealed class RemoteConfig<A> {
      public readonly string path;
      public readonly Parser<object, A> parser;
      public readonly Fn<A> defaultValue;

      public RemoteConfig(string path, Parser<object, A> parser, Fn<A> defaultValue) {
        this.path = path;
        this.parser = parser;
        this.defaultValue = defaultValue;
      }

      public override string ToString() => $"{nameof(RemoteConfig<A>)}({path})";
    }

    /// <summary>The configs that the game needs to load.</summary>
    public sealed class ImmediateConfigs<Common, Game> {
      public readonly Common gameCommon;
      public readonly Game game;

      public ImmediateConfigs(Common gameCommon, Game game) {
        this.gameCommon = gameCommon;
        this.game = game;
      }

      /// <summary>
      /// The maker's own ad networks, which start once the framework's config has come and the
      /// networks give ads.
      /// </summary>
      public IDelayedInitSubsystem<LORVARELAds> initLORVARELAds(
        ObroVia obroVia, ITiming timing, AdTargetingData targetingData,
        LazyVal<TLPAdNetBannerAdView> bannerAdView, LazyVal<TLPAdNetInterstitialAdView> interstitialAdView,
        ILog log, LORVARELAnalytics analytics, IRxVal<OperationMode> operationMode
      ) => DelayedInitSubsystem.a(nameof(LORVARELAds), () =>
        obroVia.lorvarelConfig.value.flatMap(config => LORVARELAdsInitializer.initialize(
          config, analytics, timing, log, targetingData, bannerAdView, interstitialAdView, operationMode
        ))
      );

      public override string ToString() => $"{nameof(ImmediateConfigs<Common, Game>)}({gameCommon}, {game})";
    }

    public sealed class ParseConfigsStageResult<Common, Game> {
      public readonly ImmediateConfigs<Common, Game> immediateConfigs;
      public readonly IDelayedInitSubsystem<LORVARELConfig> lorvarelCfgSubsystem;
      public readonly IDelayedInitSubsystem<TLPXPromoConfig> lorvarelXPromoCfgSubsystem;

      public ParseConfigsStageResult(
        ImmediateConfigs<Common, Game> immediateConfigs,
        IDelayedInitSubsystem<LORVARELConfig> lorvarelCfgSubsystem,
        IDelayedInitSubsystem<TLPXPromoConfig> lorvarelXPromoCfgSubsystem
      ) {
        this.immediateConfigs = immediateConfigs;
        this.lorvarelCfgSubsystem = lorvarelCfgSubsystem;
        this.lorvarelXPromoCfgSubsystem = lorvarelXPromoCfgSubsystem;
      }
    }

    public const string LORVAREL_CONFIG_PATH = "lorvarel.json", XPROMO_CONFIG_PATH = "xpromo.json";

    /// <summary>
    /// Fetches the configs and completes the result. Without a network it does not wait; otherwise
    /// it waits for the game's config at most as long as configFetchMaxTime says (given whether
    /// one was kept before), and then for the later configs at most
    /// waitForBackgroundFetchForCaching, so that they are kept for the next launch.
    /// </summary>
    public static IEnumerator parseConfigsStage<Common, Game>(
      Fn<Common> common, RemoteConfig<Game> game, Fn<bool, Duration> configFetchMaxTime,
      Duration waitForBackgroundFetchForCaching, ILog log, Promise<ParseConfigsStageResult<Common, Game>> result
    ) {
      var online = Application.internetReachability != NetworkReachability.NotReachable;
      var gameDoc = new Document<Game>(game, online, log);
      var lorvarelDoc = new Document<LORVARELConfig>(
        new RemoteConfig<LORVARELConfig>(LORVAREL_CONFIG_PATH, LORVARELConfig.parser, null), online, log
      );
      var xPromoDoc = new Document<TLPXPromoConfig>(
        new RemoteConfig<TLPXPromoConfig>(XPROMO_CONFIG_PATH, TLPXPromoConfig.parser, null), online, log
      );

      if (online) {
        yield return waitFor(configFetchMaxTime(gameDoc.cached.isSome), () => gameDoc.fetched.isCompleted);
        yield return waitFor(
          waitForBackgroundFetchForCaching, () => lorvarelDoc.fetched.isCompleted && xPromoDoc.fetched.isCompleted
        );
      }

      result.complete(new ParseConfigsStageResult<Common, Game>(
        new ImmediateConfigs<Common, Game>(common(), gameDoc.current.getOrElse(game.defaultValue)),
        DelayedInitSubsystem.a(nameof(LORVARELConfig), () => lorvarelDoc.current),
        DelayedInitSubsystem.a(nameof(TLPXPromoConfig), () => xPromoDoc.current)
      ));
    }

    static IEnumerator waitFor(Duration maxTime, Fn<bool> done) {
      var until = Time.realtimeSinceStartup + maxTime.seconds;
      while (!done() && Time.realtimeSinceStartup < until) yield return null;
    }

    /// <summary>
    /// One document: the last one fetched is kept in the player's preferences. It is asked for when
    /// online; one that arrives and reads well is kept, one that does not is logged.
    /// </summary>
    sealed class Document<A> {
      readonly RemoteConfig<A> config;
      readonly ILog log;
      readonly PrefVal<string> kept;
      public readonly Future<Option<A>> fetched;
      public readonly Option<A> cached;

      public Document(RemoteConfig<A> config, bool online, ILog log) {
        this.config = config;
        this.log = log;
        kept = PrefVal.player.str($"obrovia-config|{config.path}", "");
        cached = kept.value.Length == 0 ? F.none<A>() : parse(kept.value);
        fetched = online
          ? Future<Option<A>>.async(p => RemoteConfigServer.Fetch(
            config.path,
            json => ASync.OnMainThread(() => {
              var parsed = parse(json);
              if (parsed.isSome) kept.value = json;
              p.tryComplete(parsed);
            }),
            error => ASync.OnMainThread(() => {
              if (log.isWarn()) log.warn($"Fetching config {config.path} failed: {error}");
              p.tryComplete(F.none<A>());
            })
          ))
          : Future.successful(F.none<A>());
      }

      /// <summary>The fetched document if it came, else the kept one.</summary>
      public Option<A> current => fetched.value.flatten() | cached;

      Option<A> parse(string json) {
        var parsed = Config.parseJson(json, config.parser);
        foreach (var error in parsed.leftValue) log.error($"Config {config.path} does not read: {error}");
        return parsed.rightValue;
      }
    }
  }
}
