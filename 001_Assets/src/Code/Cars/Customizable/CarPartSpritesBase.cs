using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.Cars.Customizable {
  /// <summary>
  /// A part's sprites, as they are shown in a UI list: the rect that is fitted into the list item,
  /// and whether it is shown with the UI shadow.
  /// </summary>
  public abstract class CarPartSpritesBase : MonoBehaviour {
    [SerializeField] bool _enableUiShadow;
    [SerializeField] Rect _uiPositioningRect = new Rect(-1, -1, 2, 2);

    readonly Dictionary<Renderer, int> ownSortingOrders = new Dictionary<Renderer, int>();

    public bool enableUiShadow => _enableUiShadow;
    /// <summary>The sprites' extent in their own space.</summary>
    public Rect uiPositioningRect => _uiPositioningRect;

    /// <summary>
    /// Draws the sprites on the sorting layer, when one is given, starting at the order: each keeps
    /// its own order above it.
    /// </summary>
    public void remapSortingOrders(Option<int> sortingLayer, int order) {
      foreach (var renderer in GetComponentsInChildren<Renderer>(true)) {
        if (!ownSortingOrders.TryGetValue(renderer, out var own)) ownSortingOrders[renderer] = own = renderer.sortingOrder;
        foreach (var layer in sortingLayer) renderer.sortingLayerID = layer;
        renderer.sortingOrder = order + own;
      }
    }
  }
}
