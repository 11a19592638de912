using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  /// <summary>
  /// Forwards the clicks, presses and releases of the left mouse button or a finger on its object.
  /// It takes the press, so a click on it is not lost to a parent that handles presses.
  /// </summary>
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler {
    readonly Subject<Unit> _onClick = new Subject<Unit>();
    readonly Subject<Unit> _onDown = new Subject<Unit>();
    readonly Subject<Unit> _onUp = new Subject<Unit>();

    public IObservable<Unit> onClick => _onClick;
    public IObservable<Unit> onDown => _onDown;
    public IObservable<Unit> onUp => _onUp;

    public void OnPointerClick(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) _onClick.push(F.unit);
    }

    public void OnPointerDown(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) _onDown.push(F.unit);
    }

    public void OnPointerUp(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) _onUp.push(F.unit);
    }
  }

  [System.Serializable] public class UnityOptionUIClickForwarder : UnityOption<UIClickForwarder> {}
}
