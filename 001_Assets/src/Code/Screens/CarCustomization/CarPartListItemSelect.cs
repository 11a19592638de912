/*
 * One car part entry in a list. It loads the part's sprite prefab, clones it into the item's
 * visuals and shows lock, buy-with-coins and buy-with-ad controls. Init holds state that stays
 * with the item across data bindings: when a load result arrives, it destroys the current clone
 * and queues the new prefab. tryInitElement then builds the clone, fits it, colors it and fires
 * carPartSpritesInitiated. RefreshInit binds one part to the item: it sets the loader and colors,
 * forwards clicks as a ButtonAction and keeps the lock panels and sorting layers current.
 * Disposing RefreshInit resets Init.
 */
using System;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.sorting_layer;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using Smooth.Dispose;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.CarCustomization {
  public class CarPartListItemSelect : CarPartListItemBase {
    [SerializeField, NotNull] RectTransform lockedGO;
    [SerializeField, NotNull] RectTransform lockedSelectedGO;
    [SerializeField, NotNull] RectTransform _unlockWithAdGO;
    [SerializeField, NotNull] RectTransform _visualsParentShadowed;
    [SerializeField, NotNull] RectTransform _visualsParentBig;
    [SerializeField, NotNull] UIClickForwarder _selectClick;
    [SerializeField, NotNull] UIClickForwarder _unlockWithCoins;
    [SerializeField, NotNull] UIClickForwarder _unlockWithAd;
    [SerializeField, NotNull] Text priceText;

    public enum ButtonAction { Select, BuyWithCoins, BuyWithAd }

    public class Init {
      public readonly CarPartListItemSelect backing;

      /// <summary>
      /// Loads one item at a time; the subscription on currentLoader below picks which loader it
      /// uses.
      /// </summary>
      readonly SingleItemLoader<CarPartSpritesBase> loader = new SingleItemLoader<CarPartSpritesBase>();
      readonly Subject<Unit> carPartSpritesInitiated = new Subject<Unit>();
      Option<CarPartSpritesBase> spritesPrefabToInitialize;
      Option<CarPartSpritesBase> currentSprites;

      /// <summary>
      /// The loader and optional colors of the part currently bound, or none after reset.
      /// </summary>
      readonly IRxRef<Option<LoaderData>> currentLoader =
        RxRef.a(F.none<LoaderData>());

      readonly float lockedSelectedRegularHeight;
      readonly float lockedSelectedNoAdsHeight;
      readonly CarMaterialFactory carMaterialFactory;

      public Init(CarPartListItemSelect backing, CarMaterialFactory carMaterialFactory) {
        this.backing = backing;
        this.carMaterialFactory = carMaterialFactory;

        currentSprites = Option<CarPartSpritesBase>.None;
        spritesPrefabToInitialize = Option<CarPartSpritesBase>.None;
        lockedSelectedRegularHeight = backing.lockedSelectedGO.rect.height;
        // Used when no ad button is shown, so the panel loses the button's height, e.g. 200 - 60 =
        // 140.
        lockedSelectedNoAdsHeight = lockedSelectedRegularHeight - backing._unlockWithAdGO.rect.height;

        // Each load-state change throws away the existing clone and queues the loaded prefab, if
        // any, for tryInitElement.
        loader.itemState.subscribe(
          backing.gameObject, e => {
            var maybeLoaded = e.rightValue;
            foreach (var sprites in currentSprites) {
              GameObject.Destroy(sprites.gameObject);
              currentSprites = Option<CarPartSpritesBase>.None;
            }
            spritesPrefabToInitialize = maybeLoaded;
          }
        );

        // mapT maps inside the Option, so a none set by reset also reaches the loader as none.
        currentLoader
          .mapT(a => a.loader)
          .subscribe(backing.gameObject, l => loader.currentLoader.value = l);
      }

      /// <summary>
      /// Returns false while nothing is queued; otherwise it builds the queued prefab once and
      /// clears the queue.
      /// </summary>
      bool tryInitElement() {
        if (spritesPrefabToInitialize.isNone) return false;

        var sprites = spritesPrefabToInitialize.__unsafeGetValue;

        // Only one of the two visual parents is active, chosen by the prefab's shadow flag.
        var isShadow = sprites.enableUiShadow;
        backing._visualsParentShadowed.gameObject.SetActive(isShadow);
        backing._visualsParentBig.gameObject.SetActive(!isShadow);

        var parent = isShadow
          ? backing._visualsParentShadowed
          : backing._visualsParentBig;
        var clone =
          sprites
            .clone(parent: parent);

        currentSprites = clone.some();
        // Zeroing the position first lets the centered fit start from the parent's origin.
        clone.transform.localPosition = Vector3.zero;

        RectScaleHelpers.fitRescaleUIElement(
          parent.rect,
          clone.uiPositioningRect,
          clone.transform,
          RectScaleHelpers.Alignment.Center
        );

        // Colors are applied only when a LoaderData is set and carries color data.
        foreach (var colorData in currentLoader.value.flatMap(a => a.maybeColorData)) {
          colorData.applyTo(clone, carMaterialFactory);
        }
        
        // Lets RefreshInit set sorting orders on the new clone.
        carPartSpritesInitiated.push(F.unit);
        spritesPrefabToInitialize = Option<CarPartSpritesBase>.None;
        return true;
      }

      void reset() {
        currentLoader.value = F.none<LoaderData>();
        spritesPrefabToInitialize = Option<CarPartSpritesBase>.None;
        currentSprites = Option<CarPartSpritesBase>.None;
        // Puts the item's base scale back to 1 for its next use.
        backing.baseRect.localScale = Vector2.one;
      }

      /// <summary>
      /// Pairs a loader with optional colors so both can be set together through currentLoader.
      /// </summary>
      public struct LoaderData : IEquatable<LoaderData> {
        public readonly ILoader<CarPartSpritesBase> loader;
        public readonly Option<ColorData> maybeColorData;

        public LoaderData(ILoader<CarPartSpritesBase> loader, Option<ColorData> maybeColorData) {
          this.loader = loader;
          this.maybeColorData = maybeColorData;
        }

        public override string ToString() => $"LoaderData(loader: {loader}, maybeColorData: {maybeColorData})";

        public override int GetHashCode() {
          unchecked {
            var hashCode = 0;
            // Combines the two field hashes with the multiplier 397; a null loader counts as 0.
            hashCode = (hashCode*397) ^ (loader == null ? 0 : loader.GetHashCode());
            hashCode = (hashCode*397) ^ maybeColorData.GetHashCode();
            return hashCode;
          }
        }

        public bool Equals(LoaderData other) => loader.Equals(other.loader) && maybeColorData.Equals(other.maybeColorData);
        public override bool Equals(object obj) => !ReferenceEquals(null, obj) && obj is LoaderData && Equals((LoaderData) obj);
        public static bool operator ==(LoaderData left, LoaderData right) => left.Equals(right);
        public static bool operator !=(LoaderData left, LoaderData right) => !left.Equals(right);
      }

      public class RefreshInit : CarPartListItemBase.RefreshInit {
        public readonly Init backingInit;
        public readonly CarPartListItemSelect backing;
        readonly IRxVal<bool> adAvailable;
        readonly TweenManager shakeAnimation;

        public bool isDisposed;

        /// <summary>
        /// Pushing a new LoaderData into currentLoader below starts the load for this part.
        /// </summary>
        public RefreshInit(
          IDisposable<Init> backingDisp,
          IAssetLoader<CarPartSpritesBase> loader,
          Option<ColorData> colorOpt,
          IRxVal<ButtonStateData> buttonState,
          IRxVal<bool> adAvailable,
          int price,
          Act<ButtonAction, RectTransform> onClick
        ) : base(
          backingDisp.value.backing
        ) {
          this.adAvailable = adAvailable;
          backingInit = backingDisp.value;
          backing = backingInit.backing;

          // Shakes the ad button for as long as it plays; setButtonState starts it only in the
          // locked-and-selected state.
          shakeAnimation = UiAnimationsFkr.createShakeAnimation(backing._unlockWithAdGO.transform, 1, TweenManager.Loop.forever(), 5);

          // Without an available ad, the ad button is hidden and the locked-selected panel shrinks
          // to the no-ads height.
          adAvailable.subscribe(dt, available => {
            backing._unlockWithAdGO.gameObject.SetActive(available);
            backing.lockedSelectedGO.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, available ? backingInit.lockedSelectedRegularHeight : backingInit.lockedSelectedNoAdsHeight);
          });


          backingInit.currentLoader.value = new LoaderData(loader, colorOpt).some();

          dt.track(backingDisp);
          // Select clicks on an already selected item are dropped; both buy clicks always pass
          // through.
          backing._selectClick.onClick
            .filter(_ => !buttonState.value.isSelected)
            .subscribe(dt, _ => onClick(ButtonAction.Select, backing.baseRect));

          backing._unlockWithCoins.onClick.subscribe(dt, _ => onClick(ButtonAction.BuyWithCoins, backing.baseRect));
          backing._unlockWithAd.onClick.subscribe(dt, _ => onClick(ButtonAction.BuyWithAd, backing.baseRect));

          // When a new clone appears, it gets the sorting layers for the current button state.
          backingInit.carPartSpritesInitiated.subscribe(dt, _ => refreshLayers(buttonState.value));

          // The price is only shown here; this class does no checks on it.
          backing.priceText.text = price.ToString();
          init(buttonState);
        }

        public bool tryInitElement() => backingInit.tryInitElement();

        protected override void setButtonState(ButtonStateData bsd) {
          base.setButtonState(bsd);

          // Unlocked parts hide both lock panels. Locked unselected ones show lockedGO. Locked
          // selected ones show lockedSelectedGO and shake.
          var isLockedSelected = !bsd.isUnlocked && bsd.isSelected;
          backing.lockedGO.gameObject.SetActive(!bsd.isUnlocked && !bsd.isSelected);
          backing.lockedSelectedGO.gameObject.SetActive(isLockedSelected);
          if (isLockedSelected)
            shakeAnimation.play(true);
          else
            shakeAnimation.stop();
        }

        /// <summary>
        /// A selected item uses selectedVisualsLayer. The sprites are placed one order above the
        /// target, e.g. 10 becomes 11, so they draw over that layer.
        /// </summary>
        protected override void refreshLayers(ButtonStateData stateData) {
          base.refreshLayers(stateData);
          foreach (var carPartSpritesBase in backingInit.currentSprites) {
            var target = stateData.isSelected ? backing.selectedVisualsLayer : backing.visualsLayer;
            carPartSpritesBase.remapSortingOrders(target.sortingLayer.some(), target.orderInLayer + 1);
          }
        }

        /// <summary>
        /// Resetting Init clears the loader and queued sprites so the next binding starts empty;
        /// isDisposed records that this binding has ended.
        /// </summary>
        public override void Dispose() {
          base.Dispose();
          backingInit.reset();
          shakeAnimation.Dispose();
          isDisposed = true;
        }
      }
    }
  }
}
