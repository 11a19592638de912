using System.Collections.Generic;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  /// <summary>A CodeEvent about an object: it is told which one the event happened to.</summary>
  public abstract class CodeEventGameObject : MonoBehaviour {
    public abstract void onEvent(GameObject go);
  }

  public static class CodeEventGameObjectExts {
    /// <summary>Runs every event in order with the object; destroyed entries are skipped.</summary>
    public static void invoke(this IEnumerable<CodeEventGameObject> events, GameObject go) {
      foreach (var e in events)
        if (e) e.onEvent(go);
    }
  }
}
