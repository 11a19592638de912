using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.gradient {
  /// <summary>A gradient that replaces the colour of its graphic.</summary>
  public class GradientSimple : GradientBase {
    protected override Color blend(Color graphicColor, Color gradientColor) => gradientColor;
  }
}
