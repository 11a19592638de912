// Blank placeholders for what Unity's scenes and prefabs would have set.
using System;

namespace UnityEngine {
  public static class Placeholders {
    internal static void sceneRoot(SceneManagement.SceneData data) {
      new GameObject(data.name);
    }
  }
}
