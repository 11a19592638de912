// Not a Unity type: the finger of the Player and the tests. Unity's input module turns a tap into
// events; Pointer.click does the same for a tap on a named object, without the raycast that finds
// the object under the finger. The finger is also Input's mouse: it goes down on the frame after a
// press, where the camera of the object's scene shows the object, and up on the frame after a release.
using System;
using System.Linq;

namespace UnityEngine.EventSystems {
  public static class Pointer {
    /// <summary>
    /// Taps target with one finger, as Unity's input module does: enter to target and each of its
    /// parents, down to the nearest of them that handles it, up to the object that took the press,
    /// click to it if it is also the nearest click handler, then exit. Only active and enabled
    /// components get events. Returns whether a handler took the press or the click.
    /// </summary>
    public static bool click(GameObject target) {
      if (!target || !target.activeInHierarchy) return false;
      press(target);
      release();
      var data = new PointerEventData(EventSystem.current) {
        button = PointerEventData.InputButton.Left,
        pointerId = 0,
        position = target.transform.position,
        clickCount = 1,
        eligibleForClick = true,
        pointerEnter = target
      };

      for (var t = target.transform; t != null; t = t.parent) {
        data.hovered.Add(t.gameObject);
        ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
      }

      var pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
      data.pointerPress = pressed != null ? pressed : ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);

      ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
      var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
      var clicked = data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick &&
        ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);

      foreach (var go in data.hovered) ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
      data.hovered.Clear();
      data.pointerEnter = null;
      data.pointerPress = null;
      return pressed != null || clicked;
    }

    public static void press(GameObject target) {
      moveTo(target);
      Input.pressFrame = Time.frameCount + 1;
    }

    public static void moveTo(GameObject target) {
      var camera = target.scene.GetRootGameObjects().SelectMany(r => r.GetComponentsInChildren<Camera>())
        .FirstOrDefault(c => c.enabled) ?? Camera.main;
      var at = target.transform.position;
      Input.finger = camera ? camera.WorldToScreenPoint(at) : at;
    }

    public static void release() => Input.releaseFrame = Math.Max(Time.frameCount, Input.pressFrame) + 1;
  }
}
