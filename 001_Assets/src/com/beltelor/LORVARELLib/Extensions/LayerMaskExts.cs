/*
 * Tests the component's layer bit in the mask: layer 3 checks the bit worth 8.
 */
using UnityEngine;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class LayerMaskExts {
    public static bool isInLayerMask(this LayerMask mask, Component c) => (mask.value & (1 << c.gameObject.layer)) != 0;
  }
}
