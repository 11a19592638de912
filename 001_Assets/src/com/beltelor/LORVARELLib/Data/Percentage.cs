/*
 * A fraction stored as one serialized float that the constructor clamps into 0 to 1, so 1.3
 * becomes 1 and -0.2 becomes 0; ToString shows it times 100, so 0.25 prints as 25%.
 */
using System;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A fraction from 0 to 1.</summary>
  [Serializable]
  public struct Percentage : IEquatable<Percentage> {
    [SerializeField] float _value;
    public float value => _value;

    public Percentage(float value) { _value = Mathf.Clamp01(value); }

    public bool Equals(Percentage other) => _value.Equals(other._value);
    public override bool Equals(object obj) => obj is Percentage p && Equals(p);
    public override int GetHashCode() => _value.GetHashCode();
    public override string ToString() => $"{_value * 100}%";
  }
}
