/*
 * Identifies a sweet pricing group by its name alone, as a value Unity can serialize, so groups
 * read from serialized data compare and hash by that name. The option class lets Unity serialize a
 * group that may be absent.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;

namespace com.beltelor.ObroVia.Purchases.sweet_pricing {
  /// <summary>The group of purchases whose prices the sweet pricing service may change together.</summary>
  [Serializable]
  public struct SweetPricingGroup : IEquatable<SweetPricingGroup> {
    [SerializeField] string _name;

    public string name => _name;

    public SweetPricingGroup(string name) { _name = name; }

    public bool Equals(SweetPricingGroup other) => _name == other._name;
    public override bool Equals(object obj) => obj is SweetPricingGroup g && Equals(g);
    /// <summary>
    /// A null name hashes to 0, and two groups whose names are both null are equal.
    /// </summary>
    public override int GetHashCode() => _name?.GetHashCode() ?? 0;
    public override string ToString() => $"{nameof(SweetPricingGroup)}({_name})";
  }

  [Serializable]
  public class SweetPricingGroupOption : UnityOption<SweetPricingGroup> {
    public SweetPricingGroupOption() {}
    public SweetPricingGroupOption(Option<SweetPricingGroup> value) : base(value) {}
  }
}
