/*
 * Wraps a leaderboard identifier string in its own Unity-serializable value type so it is not
 * mixed up with other strings. Equality and hashing follow the wrapped string, and
 * LeaderboardIdOption gives a serializable optional form through UnityOption.
 */
using System;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.u3d_gps_bridge {
  [Serializable]
  public struct LeaderboardId : IStr, IEquatable<LeaderboardId> {
    /// <summary>
    /// A default-constructed value holds null here, which GetHashCode maps to 0 and Equals treats
    /// as equal only to another null.
    /// </summary>
    [SerializeField, NotNull] private string _value;

    public string value { get { return _value; } }

    public override string ToString() { return asString(); }
    /// <summary>
    /// Prefixes the type name, so "abc" becomes "LeaderboardId:abc"; use value for the bare string.
    /// </summary>
    public string asString() { return $"{nameof(LeaderboardId)}:{_value}"; }

    public LeaderboardId(string _value) { this._value = _value; }

    public override int GetHashCode() {
      unchecked {
        var hashCode = 0;
        hashCode = (hashCode * 397) ^ (_value != null ? _value.GetHashCode() : 0);
        return hashCode;
      }
    }

    public bool Equals(LeaderboardId other) {
      return string.Equals(_value, other._value);
    }

    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj)) return false;
      return obj is LeaderboardId && Equals((LeaderboardId) obj);
    }

    public static bool operator ==(LeaderboardId left, LeaderboardId right) {
      return left.Equals(right);
    }

    public static bool operator !=(LeaderboardId left, LeaderboardId right) {
      return !left.Equals(right);
    }
  }

  [Serializable] public class LeaderboardIdOption : UnityOption<LeaderboardId> { }
}
