using System.Collections.Generic;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  /// <summary>
  /// A component that does one thing when an event it is listed under happens. Screens and
  /// objects keep arrays of them and invoke the array.
  /// </summary>
  public abstract class CodeEvent : MonoBehaviour {
    public static readonly CodeEvent[] empty = new CodeEvent[0];

    public abstract void onEvent();

    /// <summary>Unity calls this when the component is added or reset in the editor.</summary>
    protected virtual void Reset() {}
  }

  public static class CodeEventExts {
    /// <summary>Runs every event in order; unassigned or destroyed entries are skipped.</summary>
    public static void invoke(this IEnumerable<CodeEvent> events) {
      if (events == null) return;
      foreach (var e in events)
        if (e) e.onEvent();
    }
  }
}
