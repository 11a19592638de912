/*
 * Ties a car's prefab to its assets; each read of assetLoader wraps them in a new lazy loader.
 */
using Assets.Code.Cars.assets;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  public partial class CarBinding {
    [SerializeField, NotNull] CarAssetsSO _assets;

    public LazyVal<CarAssetsSO.Loader> assetLoader => F.lazy(() => new CarAssetsSO.Loader(_assets));
  }
}
