using System;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.gradient;
using com.beltelor.LORVARELLib.unity_serialization;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Utilities {
  /// <summary>
  /// How a UI graphic looks: its color, the color its gradient runs to and the color of its
  /// outline. Applying it colors the graphic and, where the graphic has them, its gradient and
  /// outline.
  /// </summary>
  [Serializable]
  public class GraphicStyle {
    [SerializeField] Color _graphicColor = Color.white, _gradientColor = Color.white, _outlineColor = Color.black;

    public Color graphicColor => _graphicColor;
    public Color gradientColor => _gradientColor;
    public Color outlineColor => _outlineColor;

    public void applyStyle(Graphic graphic) {
      graphic.color = _graphicColor;
      var gradient = graphic.GetComponent<GradientBase>();
      if (gradient) {
        gradient.topColor = _graphicColor;
        gradient.bottomColor = _gradientColor;
      }
      var outline = graphic.GetComponent<SuperOutline>();
      if (outline) outline.effectColor = _outlineColor;
    }
  }

  [Serializable] public class UnityOptionGraphicStyle : UnityOption<GraphicStyle> {}
}
