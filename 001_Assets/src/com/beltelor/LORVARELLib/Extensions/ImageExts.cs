using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class ImageExts {
    /// <summary>
    /// Shows the whole texture in place of the image's sprite art, at the old sprite's pixels per
    /// unit.
    /// </summary>
    public static void replaceSpriteTexture(this Image image, Texture2D texture) {
      var old = image.sprite;
      image.sprite = Sprite.Create(
        texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f),
        old ? old.pixelsPerUnit : 100
      );
    }

    public static void applyAlpha(this Graphic graphic, float alpha) => graphic.color = graphic.color.withAlpha(alpha);
  }
}
