/*
 * Sums the pointer deltas of one drag and, at its end, reports a swipe along the axis the drag
 * moved furthest on, provided the total distance reaches minDistance.
 */
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components.Swiping {
  /// <summary>The way the finger went.</summary>
  public enum SwipeDirection : byte { Left, Right, Up, Down }

  /// <summary>Tells of each drag over its object that goes far enough, by its main direction.</summary>
  public class SwipeMonoBehaviour : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    [SerializeField, Tooltip("Pixels a drag must go to count as a swipe.")] float minDistance = 50;

    readonly Subject<SwipeDirection> _swipe = new Subject<SwipeDirection>();
    public IObservable<SwipeDirection> swipe => _swipe;

    Vector2 dragged;

    /// <summary>
    /// Starting from this delta instead of adding to the sum clears what was left from the previous
    /// drag.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) => dragged = eventData.delta;

    public void OnDrag(PointerEventData eventData) => dragged += eventData.delta;

    public void OnEndDrag(PointerEventData eventData) {
      if (dragged.magnitude < minDistance) return;
      // Ties go to the horizontal axis. A drag of (-60, 40) is 72 pixels long and reports Left;
      // (30, 30) is 42 pixels and reports nothing.
      _swipe.push(
        Mathf.Abs(dragged.x) >= Mathf.Abs(dragged.y)
          ? (dragged.x < 0 ? SwipeDirection.Left : SwipeDirection.Right)
          : (dragged.y < 0 ? SwipeDirection.Down : SwipeDirection.Up)
      );
    }
  }
}
