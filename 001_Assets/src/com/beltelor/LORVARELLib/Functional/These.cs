/*
 * Holds an A, a B, or both, with a kind tag saying which; the factories set the tag and fill the
 * unused side with its default. Callers read it only through fold and voidFold, which dispatch on
 * the tag, and equality, hashing and text are built on that same tag. The builder structs let a
 * caller write a.thiz().t<B>(), naming only the type argument C# cannot infer.
 */
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>This (an A), that (a B), or both.</summary>
  public struct These<A, B> : IEquatable<These<A, B>> {
    enum Kind : byte { This, That, Both }

    readonly A _thisValue;
    readonly B _thatValue;
    /// <summary>
    /// Kind.This is 0, so default(These&lt;A, B&gt;) reads as This holding default(A).
    /// </summary>
    readonly Kind kind;

    These(A a, B b, Kind kind) {
      _thisValue = a;
      _thatValue = b;
      this.kind = kind;
    }

    public static These<A, B> thiz(A a) => new These<A, B>(a, default, Kind.This);
    public static These<A, B> that(B b) => new These<A, B>(default, b, Kind.That);
    public static These<A, B> both(A a, B b) => new These<A, B>(a, b, Kind.Both);


    public C fold<C>(Fn<A, C> onThis, Fn<B, C> onThat, Fn<A, B, C> onBoth) =>
      kind == Kind.This ? onThis(_thisValue) : kind == Kind.That ? onThat(_thatValue) : onBoth(_thisValue, _thatValue);

    public void voidFold(Act<A> onThis, Act<B> onThat, Act<A, B> onBoth) {
      switch (kind) {
        case Kind.This: onThis(_thisValue); break;
        case Kind.That: onThat(_thatValue); break;
        default: onBoth(_thisValue, _thatValue); break;
      }
    }

    /// <summary>
    /// Kinds are compared first, then only the sides that kind holds, so This(1) and Both(1, x) are
    /// unequal because their kinds differ.
    /// </summary>
    public bool Equals(These<A, B> other) =>
      kind == other.kind
      && (kind == Kind.That || EqualityComparer<A>.Default.Equals(_thisValue, other._thisValue))
      && (kind == Kind.This || EqualityComparer<B>.Default.Equals(_thatValue, other._thatValue));
    public override bool Equals(object obj) => obj is These<A, B> t && Equals(t);
    /// <summary>
    /// The leading 0, 1 or 2 keeps This(x) and That(x) of a These&lt;X, X&gt; from hashing from the
    /// same input.
    /// </summary>
    public override int GetHashCode() => fold(
      a => HashCode.Combine(0, a), b => HashCode.Combine(1, b), (a, b) => HashCode.Combine(2, a, b)
    );
    public override string ToString() => fold(a => $"This({a})", b => $"That({b})", (a, b) => $"Both({a}, {b})");
  }

  public static class TheseExts {
    /// <summary>The first value, and the second one when there are two.</summary>
    public static Tpl<A, Option<A>> asTuple<A>(this These<A, A> t) => t.fold(
      a => F.t(a, F.none<A>()), b => F.t(b, F.none<A>()), (a, b) => F.t(a, b.some())
    );
  }

  /// <summary>Builds a These from its A: <c>a.thiz().t&lt;B&gt;()</c>.</summary>
  public struct ThisTheseBuilder<A> {
    readonly A a;
    public ThisTheseBuilder(A a) { this.a = a; }
    public These<A, B> t<B>() => These<A, B>.thiz(a);
  }

  /// <summary>Builds a These from its B: <c>b.that().t&lt;A&gt;()</c>.</summary>
  public struct ThatTheseBuilder<B> {
    readonly B b;
    public ThatTheseBuilder(B b) { this.b = b; }
    public These<A, B> t<A>() => These<A, B>.that(b);
  }

  public static class TheseBuilderExts {
    public static ThisTheseBuilder<A> thiz<A>(this A a) => new ThisTheseBuilder<A>(a);
    public static ThatTheseBuilder<B> that<B>(this B b) => new ThatTheseBuilder<B>(b);
  }
}
