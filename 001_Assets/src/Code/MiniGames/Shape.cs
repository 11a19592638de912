/*
 * Each public method invokes its own inspector-configured array of code events, so other code can
 * report drag and slot outcomes for this shape. Awake caches the component's transform.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.MiniGames {
  public class Shape : MonoBehaviour, IMB_Awake {
    #region Inspector

    /// <summary>
    /// Every event array starts as CodeEvent.empty instead of null, and NotNull marks each one as
    /// expected to stay non-null.
    /// </summary>
    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeDragStarted = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeMatchedIntoSlot = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeMismatchedIntoSlot = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeDragEndedNotOnASlot = CodeEvent.empty;

    [SerializeField, NotNull, CreateDerived]
    CodeEvent[] _onShapeReturnedToStartPosition = CodeEvent.empty;

    #endregion

    /// <summary>
    /// This hides the inherited transform with a cached copy. It stays null until Awake runs, so
    /// any read before then returns null.
    /// </summary>
    public new Transform transform { get; private set; }

    public void Awake() { transform = base.transform; }

    public void onShapeDragStarted() { _onShapeDragStarted.invoke(); }

    public void onShapeMatchedIntoSlot() { _onShapeMatchedIntoSlot.invoke(); }

    public void onShapeMismatchedIntoSlot() { _onShapeMismatchedIntoSlot.invoke(); }

    public void onShapeDragEndedNotOnASlot() { _onShapeDragEndedNotOnASlot.invoke(); }

    public void onShapeReturnedToStartPosition() { _onShapeReturnedToStartPosition.invoke(); }
  }
}
