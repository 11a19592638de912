// Stand-in for Unity's ExecuteEvents: sends an event to the components of an object that handle it
// (only active and enabled ones), or to the nearest such object from an object up through its
// parents.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems {
  public static class ExecuteEvents {
    public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

    public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } =
      (h, d) => h.OnPointerEnter(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } =
      (h, d) => h.OnPointerExit(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } =
      (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } =
      (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } =
      (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
    public static EventFunction<IScrollHandler> scrollHandler { get; } =
      (h, d) => h.OnScroll(ValidateEventData<PointerEventData>(d));

    public static T ValidateEventData<T>(BaseEventData data) where T : class =>
      data as T ?? throw new ArgumentException($"Invalid type: {data?.GetType()} passed to event expecting {typeof(T)}");

    /// <summary>Sends the event to each handler on target; true if there was one.</summary>
    public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
      where T : IEventSystemHandler {
      var handlers = handlersOf<T>(target);
      foreach (var handler in handlers) {
        try { functor(handler, eventData); }
        catch (Exception e) { Debug.LogException(e); }
      }
      return handlers.Count > 0;
    }

    /// <summary>Sends the event to the nearest object from root up that handles it, and returns that object.</summary>
    public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction)
      where T : IEventSystemHandler {
      for (var t = root ? root.transform : null; t != null; t = t.parent)
        if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
      return null;
    }

    public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => handlersOf<T>(go).Count > 0;

    /// <summary>The nearest object from root up that handles the event, or null.</summary>
    public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler {
      for (var t = root ? root.transform : null; t != null; t = t.parent)
        if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
      return null;
    }

    static List<T> handlersOf<T>(GameObject go) where T : IEventSystemHandler {
      if (!go || !go.activeInHierarchy) return new List<T>();
      return go.GetComponents<Component>()
        .Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled))
        .Cast<T>().ToList();
    }
  }
}
