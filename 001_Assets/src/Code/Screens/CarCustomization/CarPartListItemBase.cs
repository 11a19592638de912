using System;
using com.beltelor.LORVARELLib.Components.sorting_layer;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.CarCustomization {
  /// <summary>
  /// An entry of the car parts list: a selected entry is drawn bigger, on the selected visuals
  /// layer, over the others.
  /// </summary>
  public abstract class CarPartListItemBase : MonoBehaviour {
    [SerializeField, NotNull] RectTransform _baseRect;
    [SerializeField, NotNull] CanvasSortingLayer _visualsLayer, _selectedVisualsLayer;
    [SerializeField] float _selectedScale = 1.2f;

    public RectTransform baseRect => _baseRect;
    public CanvasSortingLayer visualsLayer => _visualsLayer;
    public CanvasSortingLayer selectedVisualsLayer => _selectedVisualsLayer;

    /// <summary>One part's data bound onto the entry; disposing it unbinds every subscription in dt.</summary>
    public abstract class RefreshInit : IDisposable {
      protected readonly DisposableTracker dt = new DisposableTracker();
      readonly CarPartListItemBase backing;

      protected RefreshInit(CarPartListItemBase backing) { this.backing = backing; }

      protected void init(IRxVal<ButtonStateData> buttonState) =>
        buttonState.subscribe(dt, state => {
          setButtonState(state);
          refreshLayers(state);
        });

      protected virtual void setButtonState(ButtonStateData bsd) =>
        backing._baseRect.localScale = Vector3.one * (bsd.isSelected ? backing._selectedScale : 1);

      protected virtual void refreshLayers(ButtonStateData stateData) {
        backing._visualsLayer.gameObject.SetActive(!stateData.isSelected);
        backing._selectedVisualsLayer.gameObject.SetActive(stateData.isSelected);
      }

      public virtual void Dispose() => dt.Dispose();
    }
  }
}
