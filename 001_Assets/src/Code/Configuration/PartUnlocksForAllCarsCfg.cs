/*
 * Wraps one flag in an immutable struct that Unity serializes. Equality, hashing and the operators
 * all rest on that flag alone.
 */
using System;
using UnityEngine;

namespace Assets.Code.Configuration {
  /// <summary>Whether a car part, once unlocked, is unlocked for every car.</summary>
  [Serializable]
  public struct PartUnlocksForAllCarsCfg : IEquatable<PartUnlocksForAllCarsCfg> {
    [SerializeField] bool _unlockAll;
    public bool unlockAll => _unlockAll;

    public PartUnlocksForAllCarsCfg(bool unlockAll) {
      _unlockAll = unlockAll;
    }

    public bool Equals(PartUnlocksForAllCarsCfg other) => _unlockAll == other._unlockAll;
    public override bool Equals(object obj) => obj is PartUnlocksForAllCarsCfg o && Equals(o);
    /// <summary>
    /// bool.GetHashCode gives 1 for true and 0 for false, so the two values never share a hash.
    /// </summary>
    public override int GetHashCode() => _unlockAll.GetHashCode();
    public static bool operator ==(PartUnlocksForAllCarsCfg a, PartUnlocksForAllCarsCfg b) => a.Equals(b);
    public static bool operator !=(PartUnlocksForAllCarsCfg a, PartUnlocksForAllCarsCfg b) => !a.Equals(b);

    public override string ToString() => $"{nameof(PartUnlocksForAllCarsCfg)}({nameof(unlockAll)}: {_unlockAll})";
  }
}
