/*
 * Holds the three AdvancedMoto settings in an immutable struct that Unity serializes through its
 * private fields, and that callers only read through getters. The static parser builds a value
 * from a config node: two values come from keys, and the unlock flag comes from the build.
 * Equality, hashing and the operators all use the same three fields, so two values parsed from the
 * same config and the same build compare equal.
 */
using System;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;
using static com.beltelor.LORVARELLib.Configuration.Config;

namespace Assets.Code.Configuration {
  /// <summary>The settings of the AdvancedMoto flavor.</summary>
  [Serializable]
  public struct AdvancedSettings : IEquatable<AdvancedSettings> {
    /// <summary>
    /// Unity fills these private fields. After construction, nothing in this struct writes them
    /// again.
    /// </summary>
    [SerializeField] uint _timesToPlay;
    [SerializeField] Duration _onlineUpdateAdvancedSettingsAfter;
    /// <summary>
    /// The parser always passes Defines.ALL_CONTENT_UNLOCKED here, so in a parsed value this flag
    /// matches the build whatever the config holds.
    /// </summary>
    [SerializeField] bool _allContentUnlocked;

    public uint timesToPlay => _timesToPlay;
    public Duration onlineUpdateAdvancedSettingsAfter => _onlineUpdateAdvancedSettingsAfter;
    public bool allContentUnlocked => _allContentUnlocked;

    public AdvancedSettings(uint timesToPlay, Duration onlineUpdateAdvancedSettingsAfter, bool allContentUnlocked) {
      _timesToPlay = timesToPlay;
      _onlineUpdateAdvancedSettingsAfter = onlineUpdateAdvancedSettingsAfter;
      _allContentUnlocked = allContentUnlocked;
    }

    /// <summary>
    /// "times-to-play" and "online-update-advanced-settings-after" (milliseconds); whether all
    /// content is unlocked comes from the build's define, not from the config.
    /// </summary>
    public static readonly Parser<object, AdvancedSettings> parser =
      configParser.flatMapTry((path, cfg) => new AdvancedSettings(
        cfg.getUInt("times-to-play"),
        cfg.get("online-update-advanced-settings-after", Duration.configParser),
        Defines.ALL_CONTENT_UNLOCKED
      ));

    /// <summary>
    /// All three fields must match, and the duration is compared through Duration's own Equals.
    /// </summary>
    public bool Equals(AdvancedSettings other) =>
      _timesToPlay == other._timesToPlay
      && _onlineUpdateAdvancedSettingsAfter.Equals(other._onlineUpdateAdvancedSettingsAfter)
      && _allContentUnlocked == other._allContentUnlocked;
    public override bool Equals(object obj) => obj is AdvancedSettings o && Equals(o);
    /// <summary>
    /// Combines the same three fields that Equals compares, so equal values hash alike. A new field
    /// must be added to both.
    /// </summary>
    public override int GetHashCode() =>
      HashCode.Combine(_timesToPlay, _onlineUpdateAdvancedSettingsAfter, _allContentUnlocked);
    public static bool operator ==(AdvancedSettings a, AdvancedSettings b) => a.Equals(b);
    public static bool operator !=(AdvancedSettings a, AdvancedSettings b) => !a.Equals(b);

    public override string ToString() =>
      $"{nameof(AdvancedSettings)}({nameof(timesToPlay)}: {_timesToPlay}, " +
      $"{nameof(onlineUpdateAdvancedSettingsAfter)}: {_onlineUpdateAdvancedSettingsAfter}, " +
      $"{nameof(allContentUnlocked)}: {_allContentUnlocked})";
  }
}
