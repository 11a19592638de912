/*
 * Shows the offerwall button only while the game-handled offerwall reports it is ready, and can
 * swap the button's sprite texture first. A click is reported to analytics and then opens the
 * offerwall. Awake hides the image, and init must be called afterwards to wire the readiness
 * stream and the click handler.
 */
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  public class OfferwallButton : MonoBehaviour {
    [SerializeField] UIClickForwarder button;
    [SerializeField] Image image;

    void Awake() {
      // The button stays hidden until the readiness stream reports true.
      image.enabled = false;
    }

    public void init(GameHandledOfferwallFns gameHandled, Option<Texture2D> replacementTexture, LORVARELAnalytics analytics) {
      foreach (var texture in replacementTexture) image.replaceSpriteTexture(texture);
      
      gameHandled.isReady.subscribe(gameObject, ready => image.enabled = ready);
      button.onClick.subscribe(gameObject, _ => {
        // Image visibility also serves as the ready flag, so clicks while the offerwall is not
        // ready are ignored.
        if (!image.enabled) return;
        analytics.report(new Init.AE_UIButtonClick("Offerwall-click-fixed"));
        gameHandled.show();
      });
    }
  }
}
