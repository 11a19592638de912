using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia.Components.MouseCursor {
  /// <summary>
  /// The pointer that a game controller (on a TV) moves over the UI. It is shown while it is
  /// enabled, on the canvas given, above the rest of it.
  /// </summary>
  public class ControllerMouseCursor : MonoBehaviour {
    [SerializeField, NotNull] RectTransform _cursor;

    public class Init {
      public readonly ControllerMouseCursor backing;
      public readonly IRxRef<bool> enabled = RxRef.a(false);
      readonly IRxRef<ScreenPosition> _mouse = RxRef.a(new ScreenPosition(Vector2.zero));
      /// <summary>Where on the screen the cursor points; it moves only while enabled.</summary>
      public IRxVal<ScreenPosition> mouse => _mouse;

      public Init(ControllerMouseCursor backing, IRxVal<Canvas> canvas, int sortingLayerId) {
        this.backing = backing;
        canvas.subscribe(backing.gameObject, c => {
          if (!c) return;
          backing.transform.SetParent(c.transform, false);
          backing.transform.SetAsLastSibling();
        });
        var cursorCanvas = backing.gameObject.GetComponent<Canvas>() ?? backing.gameObject.AddComponent<Canvas>();
        cursorCanvas.overrideSorting = true;
        cursorCanvas.sortingLayerID = sortingLayerId;
        enabled.subscribe(backing.gameObject, on => backing._cursor.gameObject.SetActive(on));
        ASync.EveryFrame(backing, () => {
          if (enabled.value) _mouse.value = new ScreenPosition(backing._cursor.position);
          return true;
        });
      }
    }
  }
}
