using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>
  /// Gives car parts their colour: one material per colour, made from the base material on first
  /// use and shared by every part of that colour after.
  /// </summary>
  public class CarMaterialFactory : MonoBehaviour {
    [SerializeField, NotNull] Material _baseMaterial;

    readonly Dictionary<Color, Material> materials = new Dictionary<Color, Material>();

    public Material baseMaterial => _baseMaterial;

    public Material forColor(Color color) {
      if (materials.TryGetValue(color, out var material) && material) return material;
      material = new Material(_baseMaterial) { name = $"{_baseMaterial.name} {color}", color = color };
      materials[color] = material;
      return material;
    }

    void OnDestroy() {
      foreach (var material in materials.Values)
        if (material) Destroy(material);
      materials.Clear();
    }
  }
}
