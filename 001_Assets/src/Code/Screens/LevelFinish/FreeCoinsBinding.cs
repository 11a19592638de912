using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;

namespace Assets.Code.Screens.LevelFinish {
  /// <summary>The start screen's button that offers coins for a watched ad.</summary>
  public class FreeCoinsBinding : MonoBehaviour {}

  [Serializable]
  public class FreeCoinsBindingPrefab : TagPrefab<FreeCoinsBinding> {}

  [Serializable]
  public class UnityOptionFreeCoinsBinding : UnityOption<FreeCoinsBindingPrefab> {}
}
