using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  /// <summary>The component at the root of a car's prefab.</summary>
  public partial class CarBinding : MonoBehaviour {
    [SerializeField, NotNull] string _uniqueIdentifier = "";

    /// <summary>
    /// Names the car in every saved value about it; it stays the same when the prefab is renamed.
    /// </summary>
    public string uniqueIdentifier => _uniqueIdentifier;
  }
}
