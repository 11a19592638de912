/*
 * Pops the balloon once, on the first pointer press: it disables the collider, completes the
 * public popped future and fires the configured code events.
 */
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.EventSystems;
using JetBrains.Annotations;
using AdvancedInspector;

namespace Assets.Code.MiniGames {
  public class Balloon : MonoBehaviour, IPointerDownHandler {
    [SerializeField, CreateDerived, NotNull]
    private CodeEvent[] eventsWhenPopped = CodeEvent.empty;
    [SerializeField, NotNull]
    private Collider2D collider;

    private readonly Promise<Unit> _popped;
    [HideInInspector]
    public readonly Future<Unit> popped;

    Balloon() {
      // Future.async hands back the promise through the out parameter, so only this class can
      // complete popped.
      popped = Future.async(out _popped);
    }

    public void OnPointerDown(PointerEventData eventData) {
      // Any later press returns here, so the events fire at most once.
      if (popped.isCompleted) return;
      collider.enabled = false;
      _popped.complete(F.unit);
      eventsWhenPopped.invoke();
    }
  }
}
