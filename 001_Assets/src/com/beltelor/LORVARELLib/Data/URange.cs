/*
 * An inclusive range of uints whose random property draws from Unity's global random generator.
 */
using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>Inclusive range of uints.</summary>
  [Serializable]
  public struct URange : IEquatable<URange> {
    [SerializeField] uint _from, _to;
    public uint from => _from;
    public uint to => _to;

    public URange(uint from, uint to) {
      _from = from;
      _to = to;
    }

    /// <summary>A random value in the range, both ends included.</summary>
    public uint random { get {
      // When to ≤ from, which includes a single-value range, the result is always from.
      if (_to <= _from) return _from;
      // Computed in ulong, so 0 to uint.MaxValue spans 2^32 without wrapping. Math.Min covers
      // Random.value being 1, which would otherwise give to + 1.
      var span = (ulong) _to - _from + 1;
      return _from + (uint) Math.Min(span - 1, (ulong) (UnityEngine.Random.value * span));
    } }

    public bool Equals(URange other) => _from == other._from && _to == other._to;
    public override bool Equals(object obj) => obj is URange r && Equals(r);
    public override int GetHashCode() => HashCode.Combine(_from, _to);
    public override string ToString() => $"({_from} to {_to})";
  }
}
