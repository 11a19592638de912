/*
 * Wraps already parsed advanced settings as the game-specific, immediate configuration. The static
 * parser reuses the AdvancedSettings parser and maps each parsed value into a new instance,
 * ignoring the mapping's first argument. The mini-games property always returns None, so this
 * configuration never supplies a mini-games setup.
 */
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Functional;

namespace Assets.Code.Configuration {
  public class AdvancedMotoGameConfig : IGameSpecificConfig, IImmediateConfig  {
    public const uint version = 2;
    public static readonly CfgSubVer subversion = new CfgSubVer(1);
    
    public readonly AdvancedSettings advancedSettings;

    public static readonly Config.Parser<object, AdvancedMotoGameConfig> parser =
      AdvancedSettings.parser.map((_, s) => new AdvancedMotoGameConfig(s));

    public AdvancedMotoGameConfig(AdvancedSettings advancedSettings) {
      this.advancedSettings = advancedSettings;
    }

    public Option<MiniGames.MiniGamesCfg> miniGames => Option<MiniGames.MiniGamesCfg>.None;

    public override string ToString() => $"{nameof(AdvancedMotoGameConfig)}[" +
      $"{nameof(advancedSettings)}: {advancedSettings}" +
    $"]";
  }
}
