// Stand-in for Unity's event data: BaseEventData and PointerEventData (a finger or mouse button).
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
  public class BaseEventData {
    public BaseEventData(EventSystem eventSystem) {}
  }

  public class PointerEventData : BaseEventData {
    public enum InputButton { Left = 0, Right = 1, Middle = 2 }

    public PointerEventData(EventSystem eventSystem) : base(eventSystem) {}

    public InputButton button { get; set; }
    /// <summary>The finger's id for a touch, negative for a mouse button.</summary>
    public int pointerId { get; set; } = -1;
    public Vector2 position { get; set; }
    /// <summary>How far the pointer moved since the last event.</summary>
    public Vector2 delta { get; set; }
    public Vector2 scrollDelta { get; set; }
    public int clickCount { get; set; }
    /// <summary>False once the press can no longer become a click.</summary>
    public bool eligibleForClick { get; set; }
    /// <summary>The object under the pointer that got the enter event.</summary>
    public GameObject pointerEnter { get; set; }
    /// <summary>The object that took the press: a down handler, else a click handler.</summary>
    public GameObject pointerPress { get; set; }
    /// <summary>The objects that the pointer has entered.</summary>
    public List<GameObject> hovered { get; } = new List<GameObject>();

    public override string ToString() =>
      $"{nameof(PointerEventData)}(button: {button}, position: {position}, pointerPress: {pointerPress})";
  }
}
