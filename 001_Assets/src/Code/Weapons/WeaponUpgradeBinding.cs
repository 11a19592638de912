using System;
using Assets.modules.code_events.Events;
using com.beltelor.TLPLib.validations;
using UnityEngine;
using AdvancedInspector;
using com.beltelor.TLPLib.Collection;
using Assets.Code.Util;
using Assets.Code.VisualBackend;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Pool;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Rng;
using UnityO = com.beltelor.TLPLib.Functional.O;

namespace Assets.Code.Weapons {
  // Prefab for weapon after it was upgraded.
  public class WeaponUpgradeBinding : MonoBehaviour, IDisposable {
    /// <summary>
    /// Event lists are required non-empty by validation; they are exposed as the same arrays, not
    /// copies.
    /// </summary>
    [SerializeField, NonEmpty, CreateDerived] private CodeEvent[] _onActivate;
    [SerializeField, NonEmpty, CreateDerived] private CodeEvent[] _onDeactivate;  
    [SerializeField, NonEmpty, CreateDerived] private CodeEvent[] _onActivateUI;
    [SerializeField, NonEmpty] private Transform[] _scalers;

    /// <summary>
    /// Disposing destroys the whole instantiated prefab.
    /// </summary>
    public void Dispose() => Destroy(gameObject);

    public CodeEvent[] onActivate => _onActivate;
    public CodeEvent[] onDeactivate => _onDeactivate;
    public CodeEvent[] onActivateUI => _onActivateUI;
    public Transform[] scalers => _scalers;
  }
}
