/*
 * Wraps two boolean game flags in their own types, so that one flag can't be passed where the
 * other is meant. Each type converts back to bool implicitly and compares by the bool it holds.
 */
using System;

namespace Assets.Code.GameType {
  /// <summary>Whether the game shows its first-time experience (the guided first run).</summary>
  public struct UseFirstTimeExperience : IEquatable<UseFirstTimeExperience> {
    public readonly bool value;

    public UseFirstTimeExperience(bool value) { this.value = value; }

    /// <summary>
    /// Lets the flag stand in an if or in a bool argument without reading value.
    /// </summary>
    public static implicit operator bool(UseFirstTimeExperience a) => a.value;

    /// <summary>
    /// Two flags are equal when they wrap the same bool, and GetHashCode hashes that same bool, so
    /// the two stay consistent.
    /// </summary>
    public bool Equals(UseFirstTimeExperience other) => value == other.value;
    public override bool Equals(object obj) => obj is UseFirstTimeExperience other && Equals(other);
    public override int GetHashCode() => value.GetHashCode();
    public override string ToString() => $"{nameof(UseFirstTimeExperience)}({value})";
  }

  /// <summary>Whether daily rewards may give surprise boxes, which can hold a car.</summary>
  public struct DailyCarRewardEnabled : IEquatable<DailyCarRewardEnabled> {
    public readonly bool value;

    public DailyCarRewardEnabled(bool value) { this.value = value; }

    /// <summary>
    /// Works like the operator above, so code that takes a bool accepts this flag directly.
    /// </summary>
    public static implicit operator bool(DailyCarRewardEnabled a) => a.value;

    public bool Equals(DailyCarRewardEnabled other) => value == other.value;
    public override bool Equals(object obj) => obj is DailyCarRewardEnabled other && Equals(other);
    public override int GetHashCode() => value.GetHashCode();
    public override string ToString() => $"{nameof(DailyCarRewardEnabled)}({value})";
  }
}
