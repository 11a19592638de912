/*
 * Adds the constructor, equality, hash and printing to a partial struct that wraps one unsigned
 * price. Equality and hashing both use only _value.
 */
using System;

namespace Assets.Code.Configuration {
  public partial struct BaseCarPartPrice : IEquatable<BaseCarPartPrice> {
    public BaseCarPartPrice(uint _value) {
      this._value = _value;
    }

    public override string ToString() => $"BaseCarPartPrice(_value: {_value})";
    /// <summary>
    /// The cast wraps values above int.MaxValue, which still hashes consistently. For example,
    /// 4294967295 hashes to -1.
    /// </summary>
    public override int GetHashCode() => (int) _value;

    public bool Equals(BaseCarPartPrice other) => _value == other._value;
    public override bool Equals(object obj) => obj is BaseCarPartPrice o && Equals(o);

    public static bool operator ==(BaseCarPartPrice left, BaseCarPartPrice right) => left.Equals(right);
    public static bool operator !=(BaseCarPartPrice left, BaseCarPartPrice right) => !left.Equals(right);
  }
}
