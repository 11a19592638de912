/*
 * Asset holding a serialized array of car bindings, marked non-null and non-empty, exposed to
 * callers as an enumerable sequence.
 */
using System.Collections.Generic;
using AdvancedInspector;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  [AdvancedInspector(inspectDefaultItems: true)]
  [CreateAssetMenu(menuName = "Game/Cars Group")]
  public class CarsGroup : ScriptableObject {
    [SerializeField, NotNull, NonEmpty] CarBinding[] _cars;
    public IEnumerable<CarBinding> cars => _cars;
  }
}
