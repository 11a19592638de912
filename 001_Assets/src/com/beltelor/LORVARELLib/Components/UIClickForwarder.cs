/*
 * Pushes a unit to onClick for each left-button click that Unity's event system delivers to this
 * object, so subscribers learn only that a click happened.
 */
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  /// <summary>Forwards the clicks of the left mouse button or a finger on its object.</summary>
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    readonly Subject<Unit> _onClick = new Subject<Unit>();

    public IObservable<Unit> onClick => _onClick;

    public void OnPointerClick(PointerEventData eventData) {
      // Right and middle clicks are dropped.
      if (eventData.button == PointerEventData.InputButton.Left) _onClick.push(F.unit);
    }
  }

  /// <summary>
  /// A closed, non-generic subclass lets a serialized field hold an optional forwarder.
  /// </summary>
  [System.Serializable] public class UnityOptionUIClickForwarder : UnityOption<UIClickForwarder> {}
}
