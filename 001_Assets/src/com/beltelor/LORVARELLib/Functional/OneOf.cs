/*
 * Holds exactly one of three values, with whichOne telling which field is set and the other two
 * left at their defaults. fold and voidFold dispatch on that tag, the Option properties expose
 * each case, and equality and hashing compare the tag first and then only the chosen value.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  public struct OneOf<A, B, C> : IEquatable<OneOf<A, B, C>> {
    public enum Choice : byte { A, B, C }

    readonly A _aValue;
    readonly B _bValue;
    readonly C _cValue;
    public readonly Choice whichOne;

    /// <summary>
    /// this() zeroes every field first, which lets each constructor assign just its own value and
    /// its tag.
    /// </summary>
    public OneOf(A a) : this() { _aValue = a; whichOne = Choice.A; }
    public OneOf(B b) : this() { _bValue = b; whichOne = Choice.B; }
    public OneOf(C c) : this() { _cValue = c; whichOne = Choice.C; }

    /// <summary>
    /// A default OneOf has tag A, so it counts as an A holding default(A).
    /// </summary>
    public bool isA => whichOne == Choice.A;
    public bool isB => whichOne == Choice.B;
    public bool isC => whichOne == Choice.C;
    public Option<A> aValue => isA ? _aValue.some() : F.none<A>();
    public Option<B> bValue => isB ? _bValue.some() : F.none<B>();
    public Option<C> cValue => isC ? _cValue.some() : F.none<C>();
    public A __unsafeGetA => _aValue;

    /// <summary>
    /// Any tag other than A or B goes to onC.
    /// </summary>
    public R fold<R>(Fn<A, R> onA, Fn<B, R> onB, Fn<C, R> onC) =>
      whichOne == Choice.A ? onA(_aValue) : whichOne == Choice.B ? onB(_bValue) : onC(_cValue);

    public void voidFold(Act<A> onA, Act<B> onB, Act<C> onC) {
      switch (whichOne) {
        case Choice.A: onA(_aValue); break;
        case Choice.B: onB(_bValue); break;
        default: onC(_cValue); break;
      }
    }

    public bool Equals(OneOf<A, B, C> other) =>
      whichOne == other.whichOne && whichOne switch {
        Choice.A => EqualityComparer<A>.Default.Equals(_aValue, other._aValue),
        Choice.B => EqualityComparer<B>.Default.Equals(_bValue, other._bValue),
        _ => EqualityComparer<C>.Default.Equals(_cValue, other._cValue)
      };
    public override bool Equals(object obj) => obj is OneOf<A, B, C> o && Equals(o);
    /// <summary>
    /// Tags 0, 1 and 2 enter the hash, so equal values in different cases usually hash differently.
    /// </summary>
    public override int GetHashCode() => fold(a => HashCode.Combine(0, a), b => HashCode.Combine(1, b), c => HashCode.Combine(2, c));
    public override string ToString() => fold(a => $"OneOf.A({a})", b => $"OneOf.B({b})", c => $"OneOf.C({c})");

    public static implicit operator OneOf<A, B, C>(A a) => new OneOf<A, B, C>(a);
    public static implicit operator OneOf<A, B, C>(B b) => new OneOf<A, B, C>(b);
    public static implicit operator OneOf<A, B, C>(C c) => new OneOf<A, B, C>(c);
  }
}
