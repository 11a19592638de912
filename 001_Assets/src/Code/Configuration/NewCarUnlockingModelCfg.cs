using System;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;
using static com.beltelor.LORVARELLib.Configuration.Config;
using Range = com.beltelor.LORVARELLib.Data.Range;

namespace Assets.Code.Configuration {
  /// <summary>
  /// A new car can be bought for coins after a cooldown; buying it earlier costs more, up to the top
  /// of the price range when the whole cooldown is still ahead.
  /// </summary>
  [Serializable]
  public struct NewCarUnlockingModelCfg : IEquatable<NewCarUnlockingModelCfg> {
    [SerializeField] Duration _carUnlockCooldown;
    [SerializeField] Range _carUnlockPriceRange;

    public Duration carUnlockCooldown => _carUnlockCooldown;
    public Range carUnlockPriceRange => _carUnlockPriceRange;

    public NewCarUnlockingModelCfg(Duration carUnlockCooldown, Range carUnlockPriceRange) {
      _carUnlockCooldown = carUnlockCooldown;
      _carUnlockPriceRange = carUnlockPriceRange;
    }

    /// <summary>
    /// "from" once the cooldown is over, rising in step with the remaining time to "to" for the
    /// full cooldown, rounded up. E.g. a 6 h cooldown over 100 to 400 costs 250 with 3 h left.
    /// </summary>
    public int carUnlockPrice(Duration remainingUnlockTime) {
      var range = _carUnlockPriceRange;
      if (remainingUnlockTime <= Duration.zero || _carUnlockCooldown <= Duration.zero) return range.from;
      var part = Mathf.Clamp01((float) remainingUnlockTime.millis / _carUnlockCooldown.millis);
      return range.from + Mathf.CeilToInt((range.to - range.from) * part);
    }

    /// <summary>"unlock-cooldown" in milliseconds and "unlock-price-range" as {"from", "to"}.</summary>
    public static readonly Parser<object, NewCarUnlockingModelCfg> parser =
      configParser.flatMapTry((path, cfg) => new NewCarUnlockingModelCfg(
        cfg.get("unlock-cooldown", Duration.configParser),
        cfg.get("unlock-price-range", rangeParser)
      ));

    public bool Equals(NewCarUnlockingModelCfg other) =>
      _carUnlockCooldown.Equals(other._carUnlockCooldown) && _carUnlockPriceRange.Equals(other._carUnlockPriceRange);
    public override bool Equals(object obj) => obj is NewCarUnlockingModelCfg o && Equals(o);
    public override int GetHashCode() => HashCode.Combine(_carUnlockCooldown, _carUnlockPriceRange);
    public static bool operator ==(NewCarUnlockingModelCfg a, NewCarUnlockingModelCfg b) => a.Equals(b);
    public static bool operator !=(NewCarUnlockingModelCfg a, NewCarUnlockingModelCfg b) => !a.Equals(b);

    public override string ToString() =>
      $"{nameof(NewCarUnlockingModelCfg)}({nameof(carUnlockCooldown)}: {_carUnlockCooldown}, " +
      $"{nameof(carUnlockPriceRange)}: {_carUnlockPriceRange})";
  }
}
