/*
 * A component on an upgraded weapon's prefab that exposes inspector-configured event arrays for
 * activation, deactivation and UI activation, plus a set of scaler transforms. Implementing
 * IDisposable lets an owner release an instance without knowing it is a Unity object.
 */
using System;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.validations;
using UnityEngine;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Weapons {
  // Prefab for weapon after it was upgraded.
  public class WeaponUpgradeBinding : MonoBehaviour, IDisposable {
    [SerializeField, NonEmpty, CreateDerived] private CodeEvent[] _onActivate;
    [SerializeField, NonEmpty, CreateDerived] private CodeEvent[] _onDeactivate;  
    [SerializeField, NonEmpty, CreateDerived] private CodeEvent[] _onActivateUI;
    [SerializeField, NonEmpty] private Transform[] _scalers;

    /// <summary>
    /// Destroys the whole GameObject, not just this component; Unity carries out the destruction at
    /// the end of the current frame.
    /// </summary>
    public void Dispose() => Destroy(gameObject);

    public CodeEvent[] onActivate => _onActivate;
    public CodeEvent[] onDeactivate => _onDeactivate;
    public CodeEvent[] onActivateUI => _onActivateUI;
    public Transform[] scalers => _scalers;
  }
}
