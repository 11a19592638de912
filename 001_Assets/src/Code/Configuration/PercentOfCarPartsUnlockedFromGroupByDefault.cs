/*
 * Pairs a share with a cap in an immutable struct that Unity serializes through its private
 * fields. Equality, hashing and the operators use both fields.
 */
using System;
using UnityEngine;

namespace Assets.Code.Configuration {
  /// <summary>
  /// The share of each group of car parts that starts unlocked, and at most how many parts that
  /// makes.
  /// </summary>
  [Serializable]
  public struct PercentOfCarPartsUnlockedFromGroupByDefault : IEquatable<PercentOfCarPartsUnlockedFromGroupByDefault> {
    [SerializeField] float _percent;
    /// <summary>
    /// Unsigned, so the cap cannot be negative, though nothing here rules out 0.
    /// </summary>
    [SerializeField] uint _maximumCount;

    public float percent => _percent;
    public uint maximumCount => _maximumCount;

    public PercentOfCarPartsUnlockedFromGroupByDefault(float percent, uint maximumCount) {
      _percent = percent;
      _maximumCount = maximumCount;
    }

    /// <summary>
    /// The share compares through float.Equals, so two NaN values count as equal. The cap must
    /// match exactly.
    /// </summary>
    public bool Equals(PercentOfCarPartsUnlockedFromGroupByDefault other) =>
      _percent.Equals(other._percent) && _maximumCount == other._maximumCount;
    public override bool Equals(object obj) => obj is PercentOfCarPartsUnlockedFromGroupByDefault o && Equals(o);
    /// <summary>
    /// Combines the same two fields that Equals compares, so equal values hash alike.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(_percent, _maximumCount);
    public static bool operator ==(
      PercentOfCarPartsUnlockedFromGroupByDefault a, PercentOfCarPartsUnlockedFromGroupByDefault b
    ) => a.Equals(b);
    public static bool operator !=(
      PercentOfCarPartsUnlockedFromGroupByDefault a, PercentOfCarPartsUnlockedFromGroupByDefault b
    ) => !a.Equals(b);

    public override string ToString() =>
      $"{nameof(PercentOfCarPartsUnlockedFromGroupByDefault)}({nameof(percent)}: {_percent}, " +
      $"{nameof(maximumCount)}: {_maximumCount})";
  }
}
