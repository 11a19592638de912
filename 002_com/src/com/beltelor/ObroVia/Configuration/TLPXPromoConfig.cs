using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;
using static com.beltelor.LORVARELLib.Configuration.Config;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// The cross promotion of the maker's other games, as the maker's config server serves it: the
  /// games to show and what their buttons share.
  /// </summary>
  public sealed class TLPXPromoConfig {
    public readonly ImmutableArray<XPromoGridButtonSettings> apps;
    public readonly XPromoSharedSettings shared;

    public TLPXPromoConfig(ImmutableArray<XPromoGridButtonSettings> apps, XPromoSharedSettings shared) {
      this.apps = apps;
      this.shared = shared;
    }

    public static readonly Parser<object, TLPXPromoConfig> parser =
      configParser.flatMapTry((path, cfg) => new TLPXPromoConfig(
        cfg.get("apps", listParser(XPromoGridButtonSettings.parser)).ToImmutableArray(),
        cfg.get("shared", XPromoSharedSettings.parser)
      ));

    public override string ToString() => $"{nameof(TLPXPromoConfig)}(apps: {apps.Length}, {shared})";
  }

  /// <summary>One promoted game: its button in the grid and where the button leads.</summary>
  public sealed class XPromoGridButtonSettings {
    public readonly string bundleIdentifier, title, iconUrl, url;
    /// <summary>A paid promotion of another maker's game rather than one of the maker's own.</summary>
    public readonly bool isAd;
    /// <summary>Requested once each time the game's icon is shown.</summary>
    public readonly ImmutableArray<string> trackingIconView;
    /// <summary>Some: the button is shown only in these countries (ISO codes).</summary>
    public readonly Option<ImmutableHashSet<string>> countryWhitelist;
    /// <summary>Some: the button is shown only in the games with these bundle identifiers.</summary>
    public readonly Option<ImmutableHashSet<string>> appWhitelist;

    public XPromoGridButtonSettings(
      string bundleIdentifier, string title, string iconUrl, string url, bool isAd,
      ImmutableArray<string> trackingIconView, Option<ImmutableHashSet<string>> countryWhitelist,
      Option<ImmutableHashSet<string>> appWhitelist
    ) {
      this.bundleIdentifier = bundleIdentifier;
      this.title = title;
      this.iconUrl = iconUrl;
      this.url = url;
      this.isAd = isAd;
      this.trackingIconView = trackingIconView;
      this.countryWhitelist = countryWhitelist;
      this.appWhitelist = appWhitelist;
    }

    static readonly Parser<object, ImmutableHashSet<string>> stringSetParser =
      listParser(stringParser).map(list => list.ToImmutableHashSet());

    public static readonly Parser<object, XPromoGridButtonSettings> parser =
      configParser.flatMapTry((path, cfg) => new XPromoGridButtonSettings(
        cfg.get("bundle-identifier", stringParser),
        cfg.get("title", stringParser),
        cfg.get("icon-url", stringParser),
        cfg.get("url", stringParser),
        cfg.get("is-ad", boolParser),
        cfg.optGet("tracking-icon-view", listParser(stringParser))
          .fold(ImmutableArray<string>.Empty, list => list.ToImmutableArray()),
        cfg.optGet("country-whitelist", stringSetParser),
        cfg.optGet("app-whitelist", stringSetParser)
      ));

    public override string ToString() => $"{nameof(XPromoGridButtonSettings)}({bundleIdentifier}, ad: {isAd})";
  }

  /// <summary>What every promoted game's button shows alike.</summary>
  public sealed class XPromoSharedSettings {
    /// <summary>The label on the button of a game that is an ad.</summary>
    public readonly string adLabel;

    public XPromoSharedSettings(string adLabel) { this.adLabel = adLabel; }

    public static readonly Parser<object, XPromoSharedSettings> parser =
      configParser.flatMapTry((path, cfg) => new XPromoSharedSettings(cfg.get("ad-label", stringParser)));

    public override string ToString() => $"{nameof(XPromoSharedSettings)}(adLabel: {adLabel})";
  }
}
