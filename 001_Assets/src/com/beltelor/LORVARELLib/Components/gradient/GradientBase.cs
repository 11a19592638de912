using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Components.gradient {
  /// <summary>
  /// A vertical gradient over the UI graphic on its object. Like Unity's mesh effects, it is redrawn
  /// at the end of a frame in which it was enabled or marked dirty, not whenever a colour is set.
  /// </summary>
  public abstract class GradientBase : MonoBehaviour, IMB_OnEnable {
    [SerializeField] Color _topColor = Color.white;
    [SerializeField] Color _bottomColor = Color.white;

    Color drawnTop = Color.white, drawnBottom = Color.white;
    bool dirty;

    public Color topColor { get => _topColor; set => _topColor = value; }
    public Color bottomColor { get => _bottomColor; set => _bottomColor = value; }

    public void setAllDirty() => dirty = true;

    public void OnEnable() => setAllDirty();

    public void LateUpdate() {
      if (!dirty) return;
      dirty = false;
      drawnTop = _topColor;
      drawnBottom = _bottomColor;
    }

    /// <summary>The drawn colour at a height of the graphic, from 0 at its bottom to 1 at its top.</summary>
    public Color colorAt(float height) {
      var graphic = GetComponent<Graphic>();
      return blend(graphic ? graphic.color : Color.white, Color.Lerp(drawnBottom, drawnTop, height));
    }

    protected abstract Color blend(Color graphicColor, Color gradientColor);
  }
}
