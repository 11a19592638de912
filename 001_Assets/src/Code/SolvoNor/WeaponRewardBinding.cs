/*
 * A popup that shows a weapon reward on a car. Its visibility follows the active flag. showPopup
 * sets the flag and fills the preview, while the close button and tryClose clear it. Each change
 * of the flag is pushed to SetActive on the popup's object.
 */
using System;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using Assets.Code.Weapons;

namespace Assets.Code.SolvoNor {
  [Serializable]
  public class WeaponRewardBinding : MonoBehaviour {
    [SerializeField] [NotNull] private WeaponPreviewBinding weaponPreview;
    
    [SerializeField] [NotNull] private UIClickForwarder close;
    
    public class Init : IDisposable {
      private readonly DisposableTracker tracker = new DisposableTracker();
      public void Dispose() => tracker.Dispose();
      
      private readonly IRxRef<bool> active = RxRef.a(false);
      private readonly WeaponPreviewBinding.Init weaponPreview;

      public Init(WeaponRewardBinding backing, CarMaterialFactory carMaterialFactory) {
        // The preview's Init is tracked, so disposing this Init also disposes it and destroys its
        // preview instance.
        weaponPreview = new WeaponPreviewBinding.Init(backing.weaponPreview, carMaterialFactory).tap(a => tracker.track(a));
        backing.close.onClick.subscribe(tracker, _ => active.value = false);
        active.subscribe(tracker, backing.gameObject.SetActive);
      }

      public void showPopup(CarsSkinModel car, WeaponModel weaponModel) {
        active.value = true;
        weaponPreview.show(car, weaponModel);
      }

      /// <summary>
      /// Returns whether the popup was open beforehand, so a caller can tell whether the close
      /// changed anything; the flag ends false either way.
      /// </summary>
      public bool tryClose() {
        var wasActive = active.value;
        active.value = false;
        return wasActive;
      }
    }
  }
}
