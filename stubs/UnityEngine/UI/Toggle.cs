// Stand-in for Unity's Toggle and ToggleGroup: a click flips isOn and tells onValueChanged; in a
// group, turning one toggle on turns the others off.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  public class Toggle : Selectable, IPointerClickHandler {
    [Serializable]
    public class ToggleEvent : UnityEvent<bool> {}

    [SerializeField] bool m_IsOn;
    [SerializeField] ToggleGroup m_Group;
    [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();
    ToggleGroup registeredIn;

    public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

    public bool isOn {
      get => m_IsOn;
      set {
        if (m_IsOn == value) return;
        m_IsOn = value;
        if (m_Group != null && m_Group.isActiveAndEnabled && IsActive()) {
          // In a group that must keep one on, the last one on stays on.
          if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff)) {
            m_IsOn = true;
            m_Group.notifyToggleOn(this);
          }
        }
        m_OnValueChanged.Invoke(m_IsOn);
      }
    }

    public ToggleGroup group {
      get => m_Group;
      set {
        m_Group = value;
        joinGroup(true);
      }
    }

    protected override void OnEnable() {
      base.OnEnable();
      joinGroup(false);
    }

    protected override void OnDisable() {
      leaveGroup();
      base.OnDisable();
    }

    void joinGroup(bool notify) {
      leaveGroup();
      if (m_Group == null || !IsActive()) return;
      m_Group.register(this);
      registeredIn = m_Group;
      if (notify && m_IsOn) m_Group.notifyToggleOn(this);
    }

    void leaveGroup() {
      if (registeredIn != null) registeredIn.unregister(this);
      registeredIn = null;
    }

    public virtual void OnPointerClick(PointerEventData eventData) {
      if (eventData.button != PointerEventData.InputButton.Left) return;
      if (!IsActive() || !IsInteractable()) return;
      isOn = !isOn;
    }
  }

  public class ToggleGroup : UIBehaviour {
    [SerializeField] bool m_AllowSwitchOff;
    readonly List<Toggle> toggles = new List<Toggle>();

    /// <summary>Whether all the toggles may be off at once.</summary>
    public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

    public bool AnyTogglesOn() => toggles.Any(t => t.isOn);

    internal void register(Toggle toggle) {
      if (!toggles.Contains(toggle)) toggles.Add(toggle);
    }

    internal void unregister(Toggle toggle) => toggles.Remove(toggle);

    internal void notifyToggleOn(Toggle toggle) {
      foreach (var other in toggles.ToList())
        if (other != toggle) other.isOn = false;
    }

    protected override void Start() {
      base.Start();
      ensureValidState();
    }

    protected override void OnEnable() {
      base.OnEnable();
      ensureValidState();
    }

    /// <summary>Without allowSwitchOff one toggle is on (the first, if none is); with several on, the first stays on.</summary>
    void ensureValidState() {
      if (!m_AllowSwitchOff && !AnyTogglesOn() && toggles.Count != 0) toggles[0].isOn = true;
      var on = toggles.Where(t => t.isOn).ToList();
      if (on.Count > 1) notifyToggleOn(on[0]);
    }
  }
}
