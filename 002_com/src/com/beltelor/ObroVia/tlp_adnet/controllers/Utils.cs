/*
 * Swaps textures on an ad view's RawImage, unloading the previous texture before the new one is
 * assigned.
 */
using com.beltelor.ObroVia.tlp_adnet.views;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.ObroVia.tlp_adnet.controllers {
public static class Utils {
  public static void cleanupView(TLPAdNetAdView view) {
    var image = view.image;
    // Unity's implicit bool check skips null or destroyed textures.
    if (image.texture) Resources.UnloadAsset(image.texture);
    image.texture = null;
  }

  public static void updateViewTexture(TLPAdNetAdView view, Texture texture) {
    cleanupView(view);
    view.image.texture = texture;
  }
}
}
