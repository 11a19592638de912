using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class GameObjectExts {
    /// <summary>The component of this type on the object, added when there is none.</summary>
    public static A EnsureComponent<A>(this GameObject go) where A : Component {
      var c = go.GetComponent<A>();
      return c ? c : go.AddComponent<A>();
    }

    /// <summary>The component of this type on the object; None when there is none.</summary>
    public static Option<A> GetComponentSafe<A>(this GameObject go) where A : Component {
      var c = go.GetComponent<A>();
      return c ? c.some() : F.none<A>();
    }

    /// <summary>Runs f on the object and on every object below it.</summary>
    public static void doRecursively(this GameObject go, Act<GameObject> f) {
      f(go);
      foreach (Transform child in go.transform) child.gameObject.doRecursively(f);
    }

    public static void setLayerRecursively(this GameObject go, int layer) =>
      go.doRecursively(o => o.layer = layer);
  }

  public static class ComponentExts {
    public static Option<A> GetComponentInChildrenOption<A>(this Component c) where A : class =>
      F.opt(c.GetComponentInChildren<A>());

    /// <summary>
    /// A copy of this prefab, placed under parent when one is given, and made active or inactive
    /// when setActive is given.
    /// </summary>
    public static A clone<A>(
      this A prefab, Vector3? position = null, Quaternion? rotation = null, Transform parent = null,
      bool? setActive = null
    ) where A : Component {
      var c = parent ? UnityEngine.Object.Instantiate(prefab, parent, false) : UnityEngine.Object.Instantiate(prefab);
      if (position.HasValue) c.transform.position = position.Value;
      if (rotation.HasValue) c.transform.rotation = rotation.Value;
      if (setActive.HasValue) c.gameObject.SetActive(setActive.Value);
      return c;
    }
  }

  public static class TransformExts {
    /// <summary>Local position and rotation to zero, local scale to one.</summary>
    public static void resetLocalAll(this Transform t) {
      t.localPosition = Vector3.zero;
      t.localRotation = Quaternion.identity;
      t.localScale = Vector3.one;
    }
  }

  public static class WWWExts {
    /// <summary>Sends the request and drops the answer once it has come.</summary>
    public static void forSideEffects(this WWW www) => ASync.StartCoroutine(waitAndDispose(www));

    static System.Collections.IEnumerator waitAndDispose(WWW www) {
      yield return www;
      www.Dispose();
    }
  }
}
