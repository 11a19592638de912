// Stand-in for Unity's Button: a click with the left button or a finger invokes onClick while the
// button is active, enabled and interactable.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  public class Button : Selectable, IPointerClickHandler {
    [Serializable]
    public class ButtonClickedEvent : UnityEvent {}

    [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

    public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

    public virtual void OnPointerClick(PointerEventData eventData) {
      if (eventData.button != PointerEventData.InputButton.Left) return;
      if (!IsActive() || !IsInteractable()) return;
      m_OnClick.Invoke();
    }
  }
}
