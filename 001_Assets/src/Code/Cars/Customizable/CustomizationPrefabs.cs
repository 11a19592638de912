using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>The prefabs that the car customization is made of: the parts a car can be given.</summary>
  [CreateAssetMenu(menuName = "Game/Customization prefabs")]
  public class CustomizationPrefabs : ScriptableObject {
    [SerializeField, NotNull] CarPartBinding[] _carParts = new CarPartBinding[0];

    LazyVal<CarPartBindings> _carPartsByKind;

    /// <summary>The parts by kind, sorted out on the first read.</summary>
    public LazyVal<CarPartBindings> carParts =>
      _carPartsByKind ?? (_carPartsByKind = F.lazy(() => new CarPartBindings(_carParts)));
  }
}
