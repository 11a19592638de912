using com.beltelor.LORVARELLib.Functional;
using Assets.Code.MiniGames;

namespace Assets.Code.Configuration {
  /// <summary>The config of a flavor that has no settings of its own.</summary>
  public sealed class NoGameSpecificConfig : IGameSpecificConfig {
    public static readonly NoGameSpecificConfig instance = new NoGameSpecificConfig();

    NoGameSpecificConfig() {}

    public Option<MiniGamesCfg> miniGames => F.none<MiniGamesCfg>();
  }
}
