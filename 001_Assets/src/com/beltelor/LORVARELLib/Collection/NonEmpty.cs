/*
 * Wraps a collection in NonEmpty only after checking that it has an element, so head and random
 * can index it without a length check. The toNonEmpty overloads do that check and give None for an
 * empty collection, a null array or a default ImmutableArray.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Collection {
  /// <summary>A collection that is known to hold at least one element.</summary>
  public struct NonEmpty<A> {
    public readonly A a;

    NonEmpty(A a) { this.a = a; }

    /// <summary>
    /// Builds the wrapper without any check. toNonEmpty calls it only after its own check.
    /// </summary>
    public static NonEmpty<A> __unsafeApply(A a) => new NonEmpty<A>(a);

    /// <summary>
    /// Lets a NonEmpty&lt;A[]&gt; be passed wherever the bare collection is expected.
    /// </summary>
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

    /// <summary>A random element, drawn from rng.</summary>
    public static A random<A>(this NonEmpty<ImmutableList<A>> ne, ref Rng rng) =>
      ne.a[rng.nextIntInRange(new Range(0, ne.a.Count - 1), ref rng)];
    /// <summary>
    /// Each random overload draws an index from 0 to the last index through nextIntInRange. rng
    /// goes by reference, so the caller's generator keeps the new state.
    /// </summary>
    public static A random<A>(this NonEmpty<ImmutableArray<A>> ne, ref Rng rng) =>
      ne.a[rng.nextIntInRange(new Range(0, ne.a.Length - 1), ref rng)];
    public static A random<A>(this NonEmpty<A[]> ne, ref Rng rng) =>
      ne.a[rng.nextIntInRange(new Range(0, ne.a.Length - 1), ref rng)];

    /// <summary>
    /// head reads index 0, which every value built by toNonEmpty has.
    /// </summary>
    public static A head<A>(this NonEmpty<A[]> ne) => ne.a[0];
    public static A head<A>(this NonEmpty<ImmutableArray<A>> ne) => ne.a[0];
    public static A head<A>(this NonEmpty<ImmutableList<A>> ne) => ne.a[0];
    public static A head<A>(this NonEmpty<List<A>> ne) => ne.a[0];
  }
}
