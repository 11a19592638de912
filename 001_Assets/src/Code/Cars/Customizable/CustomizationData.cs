using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>What a game mode with car customization needs for it.</summary>
  [Serializable]
  public class CustomizationData {
    [SerializeField, NotNull] CustomizationPrefabs _customizationPrefabs;

    public CustomizationPrefabs customizationPrefabs => _customizationPrefabs;
  }
}
