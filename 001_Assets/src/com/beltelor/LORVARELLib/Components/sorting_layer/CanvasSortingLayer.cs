using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.sorting_layer {
  /// <summary>
  /// Draws the canvas on its object at its own sorting layer and order, instead of its parent
  /// canvas's, from when it awakes.
  /// </summary>
  public class CanvasSortingLayer : MonoBehaviour, IMB_Awake {
    [SerializeField] int sortingLayerId;
    [SerializeField] int _orderInLayer;

    public int sortingLayer => sortingLayerId;
    public int orderInLayer => _orderInLayer;

    public void Awake() {
      var canvas = GetComponent<Canvas>();
      if (!canvas) canvas = gameObject.AddComponent<Canvas>();
      canvas.overrideSorting = true;
      canvas.sortingLayerID = sortingLayerId;
      canvas.sortingOrder = _orderInLayer;
    }
  }
}
