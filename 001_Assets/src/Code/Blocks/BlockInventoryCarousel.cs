/*
 * A carousel of block inventory slots that also exposes one serialized click forwarder, set in the
 * inspector, as its main item.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.ui;
using com.beltelor.LORVARELLib.Data;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Code.Blocks {
  public class BlockInventoryCarousel : Carousel<BlockInventorySlot> {
    [SerializeField] UIClickForwarder _mainItem;
    
    public UIClickForwarder mainItem => _mainItem;
  }
}
