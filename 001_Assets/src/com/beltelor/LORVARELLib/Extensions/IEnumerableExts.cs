using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class IEnumerableExts {
    public static string mkString<A>(this IEnumerable<A> e, string separator, string start = null, string end = null) =>
      (start ?? "") + string.Join(separator, e) + (end ?? "");

    public static Option<A> find<A>(this IEnumerable<A> e, Fn<A, bool> predicate) {
      foreach (var a in e) if (predicate(a)) return a.some();
      return F.none<A>();
    }

    public static Option<A> headOption<A>(this IEnumerable<A> e) {
      foreach (var a in e) return a.some();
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

    public static IEnumerable<A> flatten<A>(this IEnumerable<Option<A>> e) => e.collect(_ => _);

    public static IEnumerable<B> upcast<A, B>(this IEnumerable<A> e) where A : B => e.Select(a => (B) a);

    public static void each<A>(this IEnumerable<A> e, Act<A> f) {
      foreach (var a in e) f(a);
    }
  }

  public static class IListExts {
    public static Option<A> get<A>(this IList<A> list, int index) =>
      index >= 0 && index < list.Count ? list[index].some() : F.none<A>();

    public static Option<A> get<A>(this IList<A> list, uint index) => list.get((int) index);
    public static Option<A> get<A>(this IReadOnlyList<A> list, int index) =>
      index >= 0 && index < list.Count ? list[index].some() : F.none<A>();
  }

  public static class ArrayExts {
    public static Option<A> get<A>(this A[] arr, int index) =>
      index >= 0 && index < arr.Length ? arr[index].some() : F.none<A>();
    public static Option<A> get<A>(this A[] arr, uint index) => arr.get((int) index);
  }

  public static class IDictionaryExts {
    public static Option<V> get<K, V>(this IDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? v.some() : F.none<V>();

    public static Option<V> get<K, V>(this IReadOnlyDictionary<K, V> dict, K key) =>
      dict.TryGetValue(key, out var v) ? v.some() : F.none<V>();

    public static V getOrUpdate<K, V>(this IDictionary<K, V> dict, K key, Fn<V> create) {
      if (dict.TryGetValue(key, out var v)) return v;
      var created = create();
      dict.Add(key, created);
      return created;
    }
  }

  public static class AnyExts {
    public static A thiz<A>(this A a) => a;
  }
}
