using UnityEngine;

namespace Assets.Code.Utils {
  public static class RectScaleHelpers {
    public enum Alignment { Center }

    /// <summary>
    /// Scales the element evenly so that its rect fits into the parent's rect, and places it there
    /// by the alignment.
    /// </summary>
    public static void fitRescaleUIElement(Rect parent, Rect element, Transform transform, Alignment alignment) {
      var scale = Mathf.Min(parent.width / element.width, parent.height / element.height);
      transform.localScale = Vector3.one * scale;
      transform.localPosition = parent.center - element.center * scale;
    }
  }
}
