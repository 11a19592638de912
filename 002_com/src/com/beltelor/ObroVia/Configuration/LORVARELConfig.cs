using System;
using com.beltelor.LORVARELLib.Configuration;
using static com.beltelor.LORVARELLib.Configuration.Config;

namespace com.beltelor.ObroVia.Configuration {
  /// <summary>
  /// The framework's own settings that the maker's config server serves for every game: the links
  /// the game opens.
  /// </summary>
  public sealed class LORVARELConfig : IEquatable<LORVARELConfig> {
    public sealed class Links : IEquatable<Links> {
      /// <summary>The game's page in the store, where the player rates it; empty when it has none.</summary>
      public readonly string rate;

      public Links(string rate) { this.rate = rate; }

      public bool Equals(Links other) => !ReferenceEquals(other, null) && rate == other.rate;
      public override bool Equals(object obj) => obj is Links l && Equals(l);
      public override int GetHashCode() => rate?.GetHashCode() ?? 0;
      public override string ToString() => $"{nameof(Links)}(rate: {rate})";
    }

    public readonly Links links;

    public LORVARELConfig(Links links) { this.links = links; }

    public static readonly Parser<object, LORVARELConfig> parser =
      configParser.flatMapTry((path, cfg) => new LORVARELConfig(
        new Links(cfg.get("links", configParser).get("rate", stringParser))
      ));

    public bool Equals(LORVARELConfig other) => !ReferenceEquals(other, null) && links.Equals(other.links);
    public override bool Equals(object obj) => obj is LORVARELConfig c && Equals(c);
    public override int GetHashCode() => links.GetHashCode();
    public override string ToString() => $"{nameof(LORVARELConfig)}({links})";
  }
}
