/*
 * Wraps a bool in its own struct, so this option has a type apart from other flags. Equality and
 * hashing go by that bool. The struct defines no == or != operators, so compare values with
 * Equals.
 */
using System;

namespace Assets.Code.Configuration {
  /// <summary>Whether finishing the last level of a world unlocks the next world.</summary>
  public struct UnlockNextWorldUponFinishingLastLevelOfCurrentWorld : IEquatable<UnlockNextWorldUponFinishingLastLevelOfCurrentWorld> {
    public readonly bool value;

    public UnlockNextWorldUponFinishingLastLevelOfCurrentWorld(bool value) {
      this.value = value;
    }

    public bool Equals(UnlockNextWorldUponFinishingLastLevelOfCurrentWorld other) => value == other.value;
    public override bool Equals(object obj) =>
      obj is UnlockNextWorldUponFinishingLastLevelOfCurrentWorld o && Equals(o);
    /// <summary>
    /// bool.GetHashCode gives 1 for true and 0 for false, matching Equals on value.
    /// </summary>
    public override int GetHashCode() => value.GetHashCode();
    public override string ToString() => $"{nameof(UnlockNextWorldUponFinishingLastLevelOfCurrentWorld)}({value})";
  }
}
