using System;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>
  /// A prefab of a known component type. Subclass it with a closed type so that Unity serializes
  /// it: <c>[Serializable] public class ShopScreenPrefab : TagPrefab&lt;ShopScreen&gt; {}</c>.
  /// </summary>
  [Serializable]
  public class TagPrefab<A> where A : Object {
    [SerializeField, NotNull] A _prefab;

    public TagPrefab() {}
    public TagPrefab(A prefab) { _prefab = prefab; }

    public A prefab => _prefab;

    public override string ToString() => $"{nameof(TagPrefab)}({_prefab})";
  }

  public static class TagPrefab {
    public static TagPrefab<A> a<A>(A prefab) where A : Object => new TagPrefab<A>(prefab);
  }
}
