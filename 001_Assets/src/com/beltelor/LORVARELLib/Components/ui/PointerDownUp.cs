using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components.ui {
  /// <summary>A UI component that takes the presses and releases of a pointer on its object.</summary>
  public abstract class PointerDownUp : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IMB_OnDisable {
    public void OnPointerDown(PointerEventData eventData) => onPointerDown(eventData);
    public void OnPointerUp(PointerEventData eventData) => onPointerUp(eventData);

    protected abstract void onPointerDown(PointerEventData eventData);
    protected abstract void onPointerUp(PointerEventData eventData);

    // Unity's OnDisable made public, so that subclasses override it as an IMB_OnDisable.
    public new virtual void OnDisable() => base.OnDisable();
  }
}
