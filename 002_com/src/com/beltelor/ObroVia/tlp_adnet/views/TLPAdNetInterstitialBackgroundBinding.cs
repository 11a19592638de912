/*
 * Exposes an interstitial background's rect transform and fades all of its listed graphics
 * together through one alpha value.
 */
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace com.beltelor.ObroVia.tlp_adnet.views {
public class TLPAdNetInterstitialBackgroundBinding : MonoBehaviour {
  [SerializeField, NotNull] RectTransform _rectTransform;
  [SerializeField, NotNull, NonEmpty] Graphic[] _graphics;
  public void setAlpha(float alpha) {
    // Color is a struct, so the changed copy must be assigned back.
    foreach (var c in _graphics) c.color = c.color.withAlpha(alpha);
  }
  public RectTransform rectTransform => _rectTransform;
}
}
