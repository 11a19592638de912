using UnityEngine;

namespace Assets.Code.Cars.assets {
  /// <summary>The assets of a car that are loaded with it where it drives.</summary>
  [CreateAssetMenu(menuName = "Game/Car assets")]
  public class CarAssetsSO : ScriptableObject {
    /// <summary>Loads a car's assets, which its prefab references.</summary>
    public sealed class Loader {
      readonly CarAssetsSO assets;

      public Loader(CarAssetsSO assets) { this.assets = assets; }

      public CarAssetsSO loadSync() => assets;
    }
  }
}
