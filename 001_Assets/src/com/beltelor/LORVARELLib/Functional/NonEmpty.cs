using System.Collections.Generic;
using System.Collections.Immutable;

namespace com.beltelor.LORVARELLib.Functional {
  /// <summary>A collection that is known to hold at least one element.</summary>
  public struct NonEmpty<A> {
    public readonly A a;

    NonEmpty(A a) { this.a = a; }

    public static NonEmpty<A> __unsafeApply(A a) => new NonEmpty<A>(a);

    public static implicit operator A(NonEmpty<A> ne) => ne.a;
    public override string ToString() => $"NonEmpty({a})";
  }

  public static class NonEmptyExts {
    public static Option<NonEmpty<A[]>> toNonEmpty<A>(this A[] c) =>
      c != null && c.Length > 0 ? NonEmpty<A[]>.__unsafeApply(c).some() : F.none<NonEmpty<A[]>>();
    public static Option<NonEmpty<ImmutableArray<A>>> toNonEmpty<A>(this ImmutableArray<A> c) =>
      !c.IsDefaultOrEmpty ? NonEmpty<ImmutableArray<A>>.__unsafeApply(c).some() : F.none<NonEmpty<ImmutableArray<A>>>();
    public static Option<NonEmpty<ImmutableList<A>>> toNonEmpty<A>(this ImmutableList<A> c) =>
      c.Count > 0 ? NonEmpty<ImmutableList<A>>.__unsafeApply(c).some() : F.none<NonEmpty<ImmutableList<A>>>();
    public static Option<NonEmpty<List<A>>> toNonEmpty<A>(this List<A> c) =>
      c.Count > 0 ? NonEmpty<List<A>>.__unsafeApply(c).some() : F.none<NonEmpty<List<A>>>();
  }
}
