using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.gradient {
  /// <summary>A gradient that tints its graphic: the graphic's colour times the gradient's.</summary>
  public class GradientMultiply : GradientBase {
    protected override Color blend(Color graphicColor, Color gradientColor) => new Color(
      graphicColor.r * gradientColor.r, graphicColor.g * gradientColor.g,
      graphicColor.b * gradientColor.b, graphicColor.a * gradientColor.a
    );
  }
}
