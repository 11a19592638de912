using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>The effects that a car makes in water: a splash as it falls in, smoke as it drives through.</summary>
  public static class WaterSplash {
    public static Option<GameObject> splashPrefab { get; private set; } = F.none<GameObject>();
    public static Option<GameObject> smokePrefab { get; private set; } = F.none<GameObject>();

    /// <summary>Takes the prefabs from the main scene.</summary>
    public static void init(GameObject splash, GameObject smoke) {
      splashPrefab = F.opt(splash);
      smokePrefab = F.opt(smoke);
    }
  }
}
