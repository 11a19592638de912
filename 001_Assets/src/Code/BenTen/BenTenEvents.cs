/*
 * Marker components for the start and end of an in-level event. Each exposes a triggered flag that
 * setTriggered turns on and nothing here turns off. The end marker also carries the events to fire
 * and a respawn delay, and the start marker carries a position.
 */
using com.beltelor.LORVARELLib.Data;
using UnityEngine;
using JetBrains.Annotations;
using AdvancedInspector;
using Assets.modules.code_events.Events;

namespace Assets.Code.BenTen {
public class BenTenEventEnd : MonoBehaviour {
  [SerializeField, NotNull, CreateDerived]
  CodeEvent[] _onEventEnd;
  [SerializeField] Duration _respawnDelay;

  public bool triggered { get; private set; }
  public void setTriggered() => triggered = true;

  public CodeEvent[] onEventEnd => _onEventEnd;
  public Duration respawnDelay => _respawnDelay;
}

public class BenTenEventStart : MonoBehaviour {
  [SerializeField, NotNull] Transform _eventStartPosition;

  public bool triggered { get; private set; }
  public void setTriggered() => triggered = true;

  public Transform eventStartPosition => _eventStartPosition;
}}
