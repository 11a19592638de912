/*
 * Wraps FKRsGameCfgData as the game-specific config, exposes its sections as properties, and turns
 * the three UnityOption sections into Option by cast. Equality and hashing defer to the wrapped
 * data, and the static parser is the data parser with its result wrapped.
 */
using System;
using Assets.Code.Configuration;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.Configuration;
using com.beltelor.ObroVia.Init;
using com.beltelor.ObroVia.reliance;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using static com.beltelor.LORVARELLib.Configuration.Config;
using static com.beltelor.LORVARELLib.Configuration.ConfigExts;
using static com.beltelor.LORVARELLib.Configuration.IConfigExts;

namespace Assets.Code.Configuration {
  public sealed class FKRsGameConfig : IGameSpecificConfig, IImmediateConfig, IEquatable<FKRsGameConfig> {
    /// <summary>
    /// version and subversion are fixed numbers published with this config type; nothing in this
    /// class reads them.
    /// </summary>
    public const uint version = 4;

    public readonly FKRsGameCfgData data;

    public CarSelectCfg carSelectCfg => data.carSelectCfg;
    public GeneralGameSettingsKids generalKids => data.generalKids;
    public CoinsSettings coins => data.coins;
    public LevelFinishRewards levelFinishSettings => data.levelFinishSettings;
    public Option<MiniGamesCfg> miniGames => (Option<MiniGamesCfg>) data.miniGamesCfg;
    public Option<CarCustomizationCfg> carCustomization => (Option<CarCustomizationCfg>) data.carCustomizationCfg;
    public Option<LevelCfg> levelSettings => (Option<LevelCfg>) data.levelCfg;

    public static readonly CfgSubVer subversion = new CfgSubVer(6);

    public FKRsGameConfig(FKRsGameCfgData data) => this.data = data;

    public override string ToString() => $"FKRsGameConfig(data: {data})";

    /// <summary>
    /// A null data hashes to 0; otherwise the result equals data's own hash, since 0 * 397 ^ h is
    /// h.
    /// </summary>
    public override int GetHashCode() {
      var hash = 0;
      hash = hash * 397 ^ (data == null ? 0 : data.GetHashCode());
      return hash;
    }

    /// <summary>
    /// Two configs are equal when their data values match under FKRsGameCfgData's field-by-field
    /// comparison.
    /// </summary>
    public bool Equals(FKRsGameConfig other) => data.Equals(other.data);

    public override bool Equals(object obj) {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj)) return true;
      return obj is FKRsGameConfig && Equals((FKRsGameConfig) obj);
    }

    /// <summary>
    /// The static object.Equals handles null operands before it calls the instance Equals.
    /// </summary>
    public static bool operator ==(FKRsGameConfig left, FKRsGameConfig right) => Equals(left, right);
    public static bool operator !=(FKRsGameConfig left, FKRsGameConfig right) => !Equals(left, right);

    public static readonly Parser<object, FKRsGameConfig> parser =
      FKRsGameCfgData.parser.map((path, cfgData) => new FKRsGameConfig(
        cfgData
      ));
  }
}
