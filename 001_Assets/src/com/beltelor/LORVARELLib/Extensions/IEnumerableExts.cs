using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Functional;
using Range = com.beltelor.LORVARELLib.Data.Range;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class IEnumerableExts {
    public static string mkString<A>(this IEnumerable<A> e, string separator, string start = null, string end = null) =>
      (start ?? "") + string.Join(separator, e) + (end ?? "");

    public static Option<A> find<A>(this IEnumerable<A> e, Fn<A, bool> predicate) {
      foreach (var a in e) if (predicate(a)) return a.some();
      return F.none<A>();
    }

    public static bool isEmpty<A>(this IEnumerable<A> e) => !e.Any();
    public static bool nonEmpty<A>(this IEnumerable<A> e) => e.Any();

    public static IEnumerable<B> collect<A, B>(this IEnumerable<A> e, Fn<A, Option<B>> collector) {
      foreach (var a in e) {
        var b = collector(a);
        if (b.isSome) yield return b.__unsafeGetValue;
      }
    }

    /// <summary>As collect, with the index of each element.</summary>
    public static IEnumerable<B> collect<A, B>(this IEnumerable<A> e, Fn<A, int, Option<B>> collector) {
      var idx = 0;
      foreach (var a in e) {
        var b = collector(a, idx++);
        if (b.isSome) yield return b.__unsafeGetValue;
      }
    }

    /// <summary>Pairs of the elements at the same positions; as long as the shorter one.</summary>
    public static IEnumerable<Tpl<A, B>> zip<A, B>(this IEnumerable<A> e, IEnumerable<B> other) =>
      e.Zip(other, F.t);

    /// <summary>The elements of e, then those of other.</summary>
    public static IEnumerable<A> Concat3<A>(this IEnumerable<A> e, IEnumerable<A> other) => e.Concat(other);

    /// <summary>The elements of e, then a.</summary>
    public static IEnumerable<A> Concat<A>(this IEnumerable<A> e, A a) => Enumerable.Concat(e, new[] { a });

    /// <summary>Each element of the sequence as a Some; nothing for None.</summary>
    public static IEnumerable<Option<A>> extract<A>(this Option<IEnumerable<A>> opt) =>
      opt.fold(Enumerable.Empty<Option<A>>, e => e.Select(a => a.some()));

    /// <summary>The first Some that the collector gives.</summary>
    public static Option<B> collectFirst<A, B>(this IEnumerable<A> e, Fn<A, Option<B>> collector) {
      foreach (var a in e) {
        var b = collector(a);
        if (b.isSome) return b;
      }
      return F.none<B>();
    }

    public static IEnumerable<A> flatten<A>(this IEnumerable<Option<A>> e) => e.collect(_ => _);

    public static IEnumerable<B> upcast<A, B>(this IEnumerable<A> e) where A : B => e.Select(a => (B) a);

    public static void each<A>(this IEnumerable<A> e, Act<A> f) {
      foreach (var a in e) f(a);
    }

    /// <summary>Index of the first element that matches.</summary>
    public static Option<int> indexWhere<A>(this IEnumerable<A> e, Fn<A, bool> predicate) {
      var idx = 0;
      foreach (var a in e) {
        if (predicate(a)) return idx.some();
        idx++;
      }
      return F.none<int>();
    }

    /// <summary>The element with the smallest key; the first one of those when several have it.</summary>
    public static Option<A> minBy<A, B>(this IEnumerable<A> e, Comparable<B> cmp, Fn<A, B> key) {
      var found = false;
      A best = default;
      B bestKey = default;
      foreach (var a in e) {
        var k = key(a);
        if (!found || cmp.compare(k, bestKey) < 0) {
          found = true;
          best = a;
          bestKey = k;
        }
      }
      return found ? best.some() : F.none<A>();
    }

    /// <summary>
    /// A stable sort that calls key exactly once for each element, so a key with side effects
    /// (a random number, for example) sorts consistently.
    /// </summary>
    public static IEnumerable<A> OrderBySafe<A, B>(this IEnumerable<A> e, Fn<A, B> key) {
      var withKeys = e.Select(a => F.t(a, key(a))).ToArray();
      return withKeys.OrderBy(t => t._2).Select(t => t._1).ToArray();
    }

    /// <summary>count different elements in random order; all of them when there are fewer.</summary>
    public static ImmutableList<A> takeRandomly<A>(this IEnumerable<A> e, int count, ref Rng rng) {
      var pool = e.ToList();
      var result = ImmutableList.CreateBuilder<A>();
      while (result.Count < count && pool.Count > 0) {
        var idx = rng.nextIntInRange(new Range(0, pool.Count - 1), ref rng);
        result.Add(pool[idx]);
        pool.RemoveAt(idx);
      }
      return result.ToImmutable();
    }
  }

  public static class ICollectionExts {
    /// <summary>
    /// Splits each element into its two parts, shuffles the second parts among the elements and
    /// puts the pairs together again: each first part gets a random second part.
    /// </summary>
    public static ImmutableList<A> shuffleTuplePairs<A, P1, P2>(
      this ICollection<A> c, ref Rng rng, Fn<A, P1> getFirst, Fn<A, P2> getSecond, Fn<P1, P2, A> combine
    ) {
      var firsts = c.Select(a => getFirst(a)).ToList();
      var seconds = c.Select(a => getSecond(a)).ToList();
      for (var i = seconds.Count - 1; i > 0; i--) {
        var j = rng.nextIntInRange(new Range(0, i), ref rng);
        (seconds[i], seconds[j]) = (seconds[j], seconds[i]);
      }
      var result = ImmutableList.CreateBuilder<A>();
      for (var i = 0; i < firsts.Count; i++) result.Add(combine(firsts[i], seconds[i]));
      return result.ToImmutable();
    }
  }

  public static class IListExts {
    public static Option<A> get<A>(this IList<A> list, int index) =>
      index >= 0 && index < list.Count ? list[index].some() : F.none<A>();

    public static Option<A> get<A>(this IList<A> list, uint index) => list.get((int) index);
    public static Option<A> get<A>(this IReadOnlyList<A> list, int index) =>
      index >= 0 && index < list.Count ? list[index].some() : F.none<A>();
    public static Option<A> get<A>(this List<A> list, int index) => ((IList<A>) list).get(index);
    public static Option<A> get<A>(this ImmutableList<A> list, int index) => ((IList<A>) list).get(index);
    public static Option<A> get<A>(this ImmutableArray<A> arr, int index) =>
      index >= 0 && index < arr.Length ? arr[index].some() : F.none<A>();
    /// <summary>An array is both an IList and an IReadOnlyList: this overload picks for it.</summary>
    public static Option<A> get<A>(this A[] arr, int index) =>
      index >= 0 && index < arr.Length ? arr[index].some() : F.none<A>();
    public static Option<A> get<A>(this A[] arr, uint index) => arr.get((int) index);

    /// <summary>Any, by index, without the enumerator that LINQ allocates.</summary>
    public static bool anyGCFree<A>(this IList<A> list, Fn<A, bool> predicate) {
      for (var i = 0; i < list.Count; i++) if (predicate(list[i])) return true;
      return false;
    }
  }

  public static class ArrayExts {
    public static B[] map<A, B>(this A[] arr, Fn<A, B> mapper) {
      var result = new B[arr.Length];
      for (var i = 0; i < arr.Length; i++) result[i] = mapper(arr[i]);
      return result;
    }

    /// <summary>The indexes of the array, both ends included.</summary>
    public static Range indexRange<A>(this A[] arr) => new Range(0, arr.Length - 1);
    public static Range indexRange<A>(this ImmutableArray<A> arr) => new Range(0, arr.Length - 1);

    /// <summary>A random element, None when the array is empty.</summary>
    public static Option<A> random<A>(this A[] arr) =>
      arr.Length == 0 ? F.none<A>() : arr[UnityEngine.Random.Range(0, arr.Length)].some();

    public static A[] concat<A>(this A[] a, A[] b) {
      var result = new A[a.Length + b.Length];
      a.CopyTo(result, 0);
      b.CopyTo(result, a.Length);
      return result;
    }

    /// <summary>
    /// Takes out the element at index, in place: the ones after it move down one place and fill
    /// takes the last place, so the length stays.
    /// </summary>
    public static void removeAt<A>(this A[] arr, int index, A fill) {
      Array.Copy(arr, index + 1, arr, index, arr.Length - index - 1);
      arr[arr.Length - 1] = fill;
    }
  }

  public static class IDictionaryExts {
    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? v.some() : F.none<V>();

    public static Option<V> get<K, V>(this IReadOnlyDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? v.some() : F.none<V>();

    public static Option<V> get<K, V>(this Dictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? v.some() : F.none<V>();

    public static V getOrUpdate<K, V>(this IDictionary<K, V> dict, K key, Fn<V> create) {
      if (dict.TryGetValue(key, out var v)) return v;
      var created = create();
      dict.Add(key, created);
      return created;
    }

    /// <summary>Adds the pair and returns the dictionary, for chaining.</summary>
    public static IDictionary<K, V> addAnd<K, V>(this IDictionary<K, V> dict, K key, V value) {
      dict.Add(key, value);
      return dict;
    }

    public static Dictionary<K, V> addAnd<K, V>(this Dictionary<K, V> dict, K key, V value) {
      dict.Add(key, value);
      return dict;
    }

    /// <summary>Adds the pair when there is a value, and returns the dictionary.</summary>
    public static IDictionary<K, V> addOptAnd<K, V>(this IDictionary<K, V> dict, K key, Option<V> value) {
      if (value.isSome) dict.Add(key, value.__unsafeGetValue);
      return dict;
    }

    public static Dictionary<K, V> addOptAnd<K, V>(this Dictionary<K, V> dict, K key, Option<V> value) {
      if (value.isSome) dict.Add(key, value.__unsafeGetValue);
      return dict;
    }
  }

  public static class AnyExts {
    /// <summary>Runs f with the value and returns the value.</summary>
    public static A tap<A>(this A a, Act<A> f) {
      f(a);
      return a;
    }

    /// <summary>The value, seen as one of its base types.</summary>
    public static B upcast<A, B>(this A a) where A : B => a;

    /// <summary>A cast that says what failed: <c>a.cast().to&lt;B&gt;()</c>.</summary>
    public static CastBuilder<A> cast<A>(this A a) where A : class => new CastBuilder<A>(a);

    /// <summary>The value, or an exception naming the field when it is null or a destroyed Unity object.</summary>
    public static A assertIsSet<A>(this A a, string name) where A : class =>
      a == null || a is UnityEngine.Object o && !o ? throw new InvalidOperationException($"{name} is not set!") : a;
  }

  public struct CastBuilder<A> where A : class {
    readonly A a;

    public CastBuilder(A a) { this.a = a; }

    public B to<B>() where B : class =>
      a as B ?? throw new InvalidCastException($"Can't cast {a?.GetType().FullName ?? "null"} to {typeof(B).FullName}");
  }
}
