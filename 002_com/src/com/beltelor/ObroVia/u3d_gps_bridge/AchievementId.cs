/*
 * Holds an achievement id string as a serializable value type; equality, hashing and the == and !=
 * operators all compare that string alone, ordinally.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.u3d_gps_bridge {
  /// <summary>The id of an achievement in Google Play Games, set in the inspector.</summary>
  [Serializable]
  public struct AchievementId : IEquatable<AchievementId> {
    [SerializeField, NotNull] string _value;

    public string value => _value;

    public AchievementId(string value) { _value = value; }

    public bool Equals(AchievementId other) => string.Equals(_value, other._value);
    public override bool Equals(object obj) => obj is AchievementId a && Equals(a);
    /// <summary>
    /// A default AchievementId has a null _value, which hashes to 0 and equals only another id
    /// whose value is null.
    /// </summary>
    public override int GetHashCode() => _value?.GetHashCode() ?? 0;
    public static bool operator ==(AchievementId a, AchievementId b) => a.Equals(b);
    public static bool operator !=(AchievementId a, AchievementId b) => !a.Equals(b);
    public override string ToString() => $"{nameof(AchievementId)}:{_value}";
  }
}
