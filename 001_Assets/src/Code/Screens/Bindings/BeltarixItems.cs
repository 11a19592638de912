/*
 * Spawns UI entry points for a cross-promotion API from two serialized prefabs. One is a floating
 * bubble, created only while cross-promo is available, which removes itself and opens the promo
 * when clicked. The other, built through the nested OfferwallInit, is a button that opens the
 * offer wall and forwards its result. showBubble first destroys any previous bubble, so one holder
 * keeps at most one bubble. The offer-wall button starts hidden until
 * enableButtonIfOfferwallAvailable runs.
 */
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Reactive;
using System;
using Assets.modules.util;
using com.beltelor.ObroVia.beltarix;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.ObroVia.tlpiab;

namespace Assets.Code.Screens.Bindings {
  [Serializable]
  public class BeltarixItems
  {
    [SerializeField, NotNull]
    FloatingBubble _bubblePrefab;
    [SerializeField, NotNull]
    GameObject _offerwallPrefab;

    /// <summary>
    /// Stays assigned after Destroy, but Unity's bool check treats a destroyed object as false, so
    /// a second hideBubble does nothing.
    /// </summary>
    FloatingBubble bubble;

    public void showBubble(IBeltarixAPI beltarixApi, Transform parent) {
      hideBubble();

      if (beltarixApi.isCrossPromoAvailable())
      {
          bubble = UnityEngine.Object.Instantiate(
            original: _bubblePrefab,
            parent: parent
          );
          
          bubble.uiClick()
            .subscribe(bubble.gameObject.asDisposableTracker(), _ => {
              hideBubble();
              beltarixApi.showCrossPromo();
            });
      }
    }

    public void hideBubble() 
    {
      if (bubble) UnityEngine.Object.Destroy(bubble.gameObject);
    }

    public class OfferwallInit
    {

        readonly IBeltarixOfferWall beltarixOfferWall;
        readonly GameObject instance;
      
        public OfferwallInit(BeltarixItems backing, IBeltarixOfferWall beltarixOfferWall, Transform parent, Act<BeltarixApi.FyberResult> offerwallResult) 
        {
          this.beltarixOfferWall = beltarixOfferWall;

          instance = UnityEngine.Object.Instantiate(
            original: backing._offerwallPrefab,
            parent: parent
          );
          instance.uiClick().subscribe(instance.gameObject.asDisposableTracker(), _ => {
                  beltarixOfferWall.showOfferWall().onComplete(offerwallResult);
          });

          // The button stays hidden until enableButtonIfOfferwallAvailable checks availability,
          // which can be called again whenever availability may have changed.
          instance.SetActive(false);
      }

      public void enableButtonIfOfferwallAvailable() => instance.SetActive(beltarixOfferWall.isOfferwallAvailable());
    }

  }

  [Serializable]
  public class UnityOptionBeltarixItems : UnityOption<BeltarixItems> {}

}
