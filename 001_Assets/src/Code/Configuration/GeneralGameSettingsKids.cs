/*
 * Holds two kids-flavor world unlock settings in an immutable struct that Unity serializes through
 * its private fields. Equality and hashing use both fields, and the duration is compared by
 * float.Equals.
 */
using System;
using UnityEngine;

namespace Assets.Code.Configuration {
  [Serializable]
  public struct GeneralGameSettingsKids : IEquatable<GeneralGameSettingsKids> {
    /// <summary>
    /// A plain float count of seconds, not a Duration. For example, 86400 is one day.
    /// </summary>
    [SerializeField] float _worldUnlockDurationSeconds;
    [SerializeField] bool _dayUnlocks;

    public float worldUnlockDurationSeconds => _worldUnlockDurationSeconds;
    /// <summary>Each day one world is unlocked until midnight.</summary>
    public bool dayUnlocks => _dayUnlocks;

    public GeneralGameSettingsKids(float worldUnlockDurationSeconds, bool dayUnlocks) {
      _worldUnlockDurationSeconds = worldUnlockDurationSeconds;
      _dayUnlocks = dayUnlocks;
    }

    /// <summary>
    /// float.Equals counts two NaN durations as equal, unlike the == operator.
    /// </summary>
    public bool Equals(GeneralGameSettingsKids other) =>
      _worldUnlockDurationSeconds.Equals(other._worldUnlockDurationSeconds) && _dayUnlocks == other._dayUnlocks;
    public override bool Equals(object obj) => obj is GeneralGameSettingsKids o && Equals(o);
    public override int GetHashCode() => HashCode.Combine(_worldUnlockDurationSeconds, _dayUnlocks);
    public static bool operator ==(GeneralGameSettingsKids a, GeneralGameSettingsKids b) => a.Equals(b);
    public static bool operator !=(GeneralGameSettingsKids a, GeneralGameSettingsKids b) => !a.Equals(b);

    public override string ToString() =>
      $"{nameof(GeneralGameSettingsKids)}({nameof(worldUnlockDurationSeconds)}: {_worldUnlockDurationSeconds}, " +
      $"{nameof(dayUnlocks)}: {_dayUnlocks})";
  }
}
