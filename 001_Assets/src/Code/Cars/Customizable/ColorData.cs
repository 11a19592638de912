using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>A colour that a part is shown in: its renderers draw with the colour's material.</summary>
  public struct ColorData {
    public readonly Color color;

    public void applyTo(CarPartSpritesBase sprites, CarMaterialFactory carMaterialFactory) {
      var material = carMaterialFactory.forColor(color);
      foreach (var renderer in sprites.GetComponentsInChildren<Renderer>(true)) renderer.sharedMaterial = material;
    }
  }
}
