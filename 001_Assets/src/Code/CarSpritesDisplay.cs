using System;
using System.Collections.Generic;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// Shows a car in the UI: one car at a time, under the holder, on this object's layer. The car
  /// is hidden while showCarSprite is false and drawn on the sorting layer of layerOffsetRef.
  /// </summary>
  public class CarSpritesDisplay : MonoBehaviour {
    /// <summary>The sorting layer the car is drawn on, and how far its sorting orders are moved up.</summary>
    public struct LayerOffset : IEquatable<LayerOffset> {
      public readonly SortingLayers layer;
      public readonly int orderOffset;

      public LayerOffset(SortingLayers layer, int orderOffset) {
        this.layer = layer;
        this.orderOffset = orderOffset;
      }

      public bool Equals(LayerOffset other) => layer == other.layer && orderOffset == other.orderOffset;
      public override bool Equals(object obj) => obj is LayerOffset other && Equals(other);
      public override int GetHashCode() => ((int) layer * 397) ^ orderOffset;
      public override string ToString() => $"{nameof(LayerOffset)}({layer}, {orderOffset})";
    }

    [SerializeField, NotNull] Transform _carHolder;

    public readonly IRxRef<bool> showCarSprite = RxRef.a(false);
    public readonly IRxRef<LayerOffset> layerOffsetRef = RxRef.a(new LayerOffset(SortingLayers.Car, 0));
    readonly IRxRef<Option<CarSprites>> _carSprites = RxRef.a(F.none<CarSprites>());
    /// <summary>The car being shown; None until one is set.</summary>
    public IRxVal<Option<CarSprites>> carSprites => _carSprites;

    readonly Dictionary<Renderer, int> ownSortingOrders = new Dictionary<Renderer, int>();
    bool subscribed;

    void Awake() => subscribeToSettings();

    void subscribeToSettings() {
      if (subscribed) return;
      subscribed = true;
      var tracker = gameObject.asDisposableTracker();
      showCarSprite.subscribe(tracker, _ => refresh());
      layerOffsetRef.subscribe(tracker, _ => refresh());
    }

    /// <summary>
    /// Shows the car in place of the one shown before, wearing its current parts, at the given scale.
    /// </summary>
    public void setCarWithCurrentParts(CarsSkinModel car, CarMaterialFactory carMaterialFactory, float scale = 1) {
      subscribeToSettings();
      foreach (var old in _carSprites.value) if (old) Destroy(old.gameObject);
      ownSortingOrders.Clear();

      var sprites = car.binding.sprites.clone(parent: _carHolder);
      sprites.spawnCarParts(new CarSprites.LoaderArgs(
        car.currentParts(sprites.defaultCarParts()), new UnityLayer(gameObject.layer).some(), carMaterialFactory
      ));
      sprites.transform.localPosition = Vector3.zero;
      sprites.transform.localScale = Vector3.one * scale;
      foreach (var renderer in sprites.GetComponentsInChildren<Renderer>(true))
        ownSortingOrders[renderer] = renderer.sortingOrder;

      _carSprites.value = sprites.some();
      refresh();
    }

    void refresh() {
      foreach (var car in _carSprites.value) {
        if (!car) continue;
        car.gameObject.SetActive(showCarSprite.value);
        var offset = layerOffsetRef.value;
        foreach (var pair in ownSortingOrders) {
          if (!pair.Key) continue;
          pair.Key.sortingLayerID = (int) offset.layer;
          pair.Key.sortingOrder = pair.Value + offset.orderOffset;
        }
      }
    }
  }
}
