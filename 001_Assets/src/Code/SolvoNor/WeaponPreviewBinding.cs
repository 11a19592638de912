/*
 * Shows a car with a preview of a weapon's next upgrade mounted on it, together with the weapon's
 * label. show turns on the car display, waits for the car sprites, and then replaces any earlier
 * preview with a fresh clone of the upgrade prefab. The current preview instance is held in
 * popupWeaponInstance. Dispose cancels pending waits and destroys that instance.
 */
using System;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using Assets.Code.Weapons;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.SolvoNor {
  public class WeaponPreviewBinding : MonoBehaviour {
    [SerializeField] [NotNull] private Text weaponName;
    [SerializeField] [NotNull] private CarSpritesDisplay carSpritesDisplay;
    
    public class Init : IDisposable {
      private readonly WeaponPreviewBinding backing;
      private readonly CarMaterialFactory carMaterialFactory;
      
      private readonly DisposableTracker tracker = new DisposableTracker();
      public void Dispose() {
        tracker.Dispose();
        foreach (var weaponUpgrade in popupWeaponInstance) {
          // The Unity bool check skips an instance that has already been destroyed.
          if(weaponUpgrade) Destroy(weaponUpgrade.gameObject);
        }
      }

      private Option<WeaponUpgradeBinding> popupWeaponInstance = F.none_;

      public Init(WeaponPreviewBinding backing, CarMaterialFactory carMaterialFactory) {
        this.backing = backing;
        this.carMaterialFactory = carMaterialFactory;
      }

      /// <summary>
      /// scale defaults to 30 and is passed on to the car sprite display.
      /// </summary>
      public void show(CarsSkinModel car, WeaponModel weaponModel, float scale = 30f) {
        backing.carSpritesDisplay.showCarSprite.value = true;
        backing.carSpritesDisplay.setCarWithCurrentParts(car, carMaterialFactory, scale);
        // The preview is placed only once carSprites yields a value through collect, because the
        // mount point comes from those sprites.
        tracker.track(backing.carSpritesDisplay.carSprites
            .collect(a => a)
            .toFuture()
            .onCompleteCancellable(carSprites => {
              popupWeaponInstance = refreshWeaponPreview(
                  popupWeaponInstance,
                  weaponModel, weaponModel.getNextLevelUpgrade.prefab,
                  carSprites,
                  backing.weaponName
              );
              }
            )
        );
      }
      
      private static Option<WeaponUpgradeBinding> refreshWeaponPreview(
          Option<WeaponUpgradeBinding> weaponInstance,
          WeaponModel model, WeaponUpgradeBinding prefab, CarSprites carSprites, Text title
      ) {
        // The earlier preview is destroyed before the new clone is made, so repeated calls do not
        // pile up clones.
        foreach (var instance in weaponInstance) {
          if (instance) Destroy(instance.gameObject);
        }

        // Mounts the clone on the sprites' position for this weapon's data when one exists, and
        // otherwise on the sprites' own transform.
        var parent = carSprites.getWeaponPosition(model.data).getOrElse(carSprites.transform);
        var clone = prefab.clone(parent: parent);
        // Every child is moved to the UI layer, not only the root.
        clone.gameObject.doRecursively(a => a.gameObject.setLayerRecursively((int) unity_setting_handles.Layers.UI));
        clone.onActivateUI.invoke();
        title.text = model.data.label;
        return clone.some();
      }
    }
  }
}
