/*
 * Immutable pairs and triples compared field by field with the default equality comparer, so null
 * fields compare without throwing, and hashed through HashCode.Combine. Deconstruct lets callers
 * write var (a, b) = t.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  public struct Tpl<P1, P2> : IEquatable<Tpl<P1, P2>> {
    public readonly P1 _1;
    public readonly P2 _2;

    public Tpl(P1 p1, P2 p2) {
      _1 = p1;
      _2 = p2;
    }

    public void Deconstruct(out P1 p1, out P2 p2) {
      p1 = _1;
      p2 = _2;
    }

    /// <summary>
    /// Applies f to the two parts as separate arguments, so a two-argument lambda can consume a
    /// pair: F.t(2, 3).ua((x, y) =&gt; x * y) gives 6.
    /// </summary>
    public R ua<R>(Fn<P1, P2, R> f) => f(_1, _2);
    public void ua(Act<P1, P2> f) => f(_1, _2);

    public bool Equals(Tpl<P1, P2> other) =>
      EqualityComparer<P1>.Default.Equals(_1, other._1) && EqualityComparer<P2>.Default.Equals(_2, other._2);
    public override bool Equals(object obj) => obj is Tpl<P1, P2> t && Equals(t);
    /// <summary>
    /// Field order matters: (1, 2) and (2, 1) are unequal because each field is compared with its
    /// counterpart.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(_1, _2);
    public override string ToString() => $"({_1}, {_2})";
  }

  public struct Tpl<P1, P2, P3> : IEquatable<Tpl<P1, P2, P3>> {
    public readonly P1 _1;
    public readonly P2 _2;
    public readonly P3 _3;

    public Tpl(P1 p1, P2 p2, P3 p3) {
      _1 = p1;
      _2 = p2;
      _3 = p3;
    }

    public void Deconstruct(out P1 p1, out P2 p2, out P3 p3) {
      p1 = _1;
      p2 = _2;
      p3 = _3;
    }

    public bool Equals(Tpl<P1, P2, P3> other) =>
      EqualityComparer<P1>.Default.Equals(_1, other._1) && EqualityComparer<P2>.Default.Equals(_2, other._2)
      && EqualityComparer<P3>.Default.Equals(_3, other._3);
    public override bool Equals(object obj) => obj is Tpl<P1, P2, P3> t && Equals(t);
    public override int GetHashCode() => HashCode.Combine(_1, _2, _3);
    public override string ToString() => $"({_1}, {_2}, {_3})";
  }
}
