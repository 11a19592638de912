using System;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Data {
  /// <summary>A scene of the build, set in the inspector and loaded by its name while the game runs.</summary>
  [Serializable]
  public class RuntimeSceneRef {
    [SerializeField, NotNull] string _sceneName = "";

    public string sceneName => _sceneName;

    public override string ToString() => $"{nameof(RuntimeSceneRef)}({_sceneName})";
  }
}
