using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.ObroVia.Components.Controller {
  /// <summary>A zone at a side of the screen that the pointer acts in by hovering, with an image that marks it.</summary>
  public class PointerHoverZoneBinding : MonoBehaviour {
    [SerializeField, NotNull] RectTransform _zone;
    [SerializeField, NotNull] Image _image;

    public class Init {
      readonly PointerHoverZoneBinding backing;

      /// <summary>
      /// 0 while the pointer is outside the zone; inside, how deep it is, from the zone's side
      /// towards the middle of the screen to 1 at its side towards the screen's edge.
      /// </summary>
      public readonly IRxVal<float> percentageInZone;

      public Init(PointerHoverZoneBinding backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse) {
        this.backing = backing;
        percentageInZone = mouse.map(position => depth(backing._zone, canvasCamera, position.value));
      }

      /// <summary>While subscribed, the zone's image is as opaque as the pointer is deep in the zone.</summary>
      public ISubscription changeImageAlpha(IDisposableTracker tracker) =>
        percentageInZone.subscribe(tracker, percentage => backing._image.color = backing._image.color.withAlpha(percentage));

      static float depth(RectTransform zone, Camera canvasCamera, Vector2 pointer) {
        var rect = zone.rect;
        Vector2 a = toScreen(canvasCamera, zone.TransformPoint(new Vector3(rect.xMin, rect.yMin)));
        Vector2 b = toScreen(canvasCamera, zone.TransformPoint(new Vector3(rect.xMax, rect.yMax)));
        float left = Mathf.Min(a.x, b.x), right = Mathf.Max(a.x, b.x);
        float bottom = Mathf.Min(a.y, b.y), top = Mathf.Max(a.y, b.y);
        var width = right - left;
        if (width <= 0 || pointer.x < left || pointer.x > right || pointer.y < bottom || pointer.y > top) return 0;
        var nearLeftEdge = (left + right) / 2 < Screen.width / 2f;
        return (nearLeftEdge ? right - pointer.x : pointer.x - left) / width;
      }

      /// <summary>Without a camera the canvas is drawn over the screen, where world points are screen points.</summary>
      static Vector3 toScreen(Camera canvasCamera, Vector3 world) =>
        canvasCamera ? canvasCamera.WorldToScreenPoint(world) : world;
    }
  }
}
