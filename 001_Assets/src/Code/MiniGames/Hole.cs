/*
 * Marks a slot that shapes are dropped into, and plays inspector-configured events when a shape
 * lands there correctly or incorrectly.
 */
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  public class Hole : MonoBehaviour, IMB_Awake {
    /// <summary>
    /// Hides Component.transform with a copy cached in Awake, so it is null until Awake runs.
    /// </summary>
    public Transform transform { get; private set; }

    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] _onShapeMatchedIntoSlot = CodeEvent.empty;

    [SerializeField, NotNull, AdvancedInspector.CreateDerived]
    CodeEvent[] _onShapeMismatchedIntoSlot = CodeEvent.empty;

    public void Awake() {
      transform = base.transform;
    }

    public void onShapeMatchedIntoSlot() => _onShapeMatchedIntoSlot.invoke();
    public void onShapeMismatchedIntoSlot() => _onShapeMismatchedIntoSlot.invoke();
  }
}
