using Assets.Code.MiniGames;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  /// <summary>The config of one game flavor, parsed beside <see cref="GameConfigCommon"/>.</summary>
  public interface IGameSpecificConfig {
    Option<MiniGamesCfg> miniGames { get; }
  }
}
