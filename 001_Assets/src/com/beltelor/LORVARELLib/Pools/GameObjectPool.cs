using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.LORVARELLib.Pools {
  public static class GameObjectPool {
    /// <summary>How a pool makes its objects and what it does to them when they come and go.</summary>
    public sealed class Init<A> {
      internal readonly string name;
      internal readonly Fn<A> create;
      /// <summary>Run on each borrowed object before it is handed out.</summary>
      internal readonly Act<A> reset;
      /// <summary>Run on each object given back, before it is put away.</summary>
      internal readonly Act<A> onReturn;
      internal readonly bool dontDestroyOnLoad;
      /// <summary>Where the pool's root object goes; a root of the scene when null.</summary>
      internal readonly Transform parent;
      /// <summary>Whether objects given back move under the pool's root object.</summary>
      internal readonly bool reparentOnReturn;

      Init(
        string name, Fn<A> create, Act<A> reset, Act<A> onReturn, bool dontDestroyOnLoad, Transform parent,
        bool reparentOnReturn
      ) {
        this.name = name;
        this.create = create;
        this.reset = reset;
        this.onReturn = onReturn;
        this.dontDestroyOnLoad = dontDestroyOnLoad;
        this.parent = parent;
        this.reparentOnReturn = reparentOnReturn;
      }

      /// <summary>Objects given back move under the pool's root object until borrowed again.</summary>
      public static Init<A> withReparenting(
        string name, Fn<A> create, Act<A> reset = null, Act<A> onReturn = null, bool dontDestroyOnLoad = true,
        Transform parent = null
      ) => new Init<A>(name, create, reset, onReturn, dontDestroyOnLoad, parent, reparentOnReturn: true);
    }

    public static GameObjectPool<A> a<A>(Init<A> init, Fn<A, GameObject> toGameObject) =>
      new GameObjectPool<A>(init, toGameObject);

    public static GameObjectPool<GameObject> a(Init<GameObject> init) => a(init, go => go);

    public static GameObjectPool<A> a<A>(Init<A> init) where A : Component => a(init, c => c.gameObject);
  }

  /// <summary>
  /// Keeps objects that are not in use, so that they are reused instead of made anew: a borrowed
  /// object is active, a given back one is inactive until borrowed again.
  /// </summary>
  public class GameObjectPool<A> {
    readonly GameObjectPool.Init<A> init;
    readonly Fn<A, GameObject> toGameObject;
    readonly Stack<A> values = new Stack<A>();
    readonly Transform root;

    public GameObjectPool(GameObjectPool.Init<A> init, Fn<A, GameObject> toGameObject) {
      this.init = init;
      this.toGameObject = toGameObject;
      var rootGO = new GameObject($"{nameof(GameObjectPool)}: {init.name}");
      root = rootGO.transform;
      if (init.parent) root.SetParent(init.parent, false);
      else if (init.dontDestroyOnLoad) Object.DontDestroyOnLoad(rootGO);
    }

    public A borrow() {
      var result = default(A);
      var found = false;
      // Objects destroyed while put away (with their scene, say) are dropped.
      while (!found && values.Count > 0) {
        result = values.Pop();
        found = toGameObject(result);
      }
      if (!found) result = init.create();
      init.reset?.Invoke(result);
      toGameObject(result).SetActive(true);
      return result;
    }

    public void release(A value) {
      init.onReturn?.Invoke(value);
      var go = toGameObject(value);
      go.SetActive(false);
      if (init.reparentOnReturn) go.transform.SetParent(root, false);
      values.Push(value);
    }
  }
}
