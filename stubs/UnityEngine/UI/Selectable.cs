// Stand-in for Unity's Selectable: the base of the UI controls, which act on the pointer only while
// interactable. It takes the press, so a control's click is not lost to a parent's down handler.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler {
    [SerializeField] bool m_Interactable = true;
    bool isPointerDown;

    public bool interactable { get => m_Interactable; set => m_Interactable = value; }

    public virtual bool IsInteractable() => m_Interactable;

    /// <summary>Whether a finger or the left mouse button is down on it.</summary>
    protected bool IsPressed() => IsActive() && isPointerDown;

    public virtual void OnPointerDown(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = true;
    }

    public virtual void OnPointerUp(PointerEventData eventData) {
      if (eventData.button == PointerEventData.InputButton.Left) isPointerDown = false;
    }

    protected override void OnDisable() {
      isPointerDown = false;
      base.OnDisable();
    }
  }
}
