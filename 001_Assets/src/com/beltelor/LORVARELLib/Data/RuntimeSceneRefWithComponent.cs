using System;
using System.Linq;
using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A scene whose root holds an A: loading it gives that A.</summary>
  [Serializable]
  public abstract class RuntimeSceneRefWithComponent<A> : RuntimeSceneRef where A : Component {
    /// <summary>Additive by default, so the scenes already loaded stay.</summary>
    public Future<A> load(LoadSceneMode mode = LoadSceneMode.Additive) => Future<A>.async(p =>
      SceneManager.LoadSceneAsync(sceneName, mode).completed += _ => p.complete(
        SceneManager.GetSceneByName(sceneName).GetRootGameObjects().Select(root => root.GetComponent<A>()).First(a => a)
      )
    );
  }
}
