/*
 * Gives Unity a concrete, non-generic serializable type for an optional
 * CustomizationBackgroundData field, and the constructor hands the option to the base.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;

namespace Assets.Code {
  [Serializable]
  public class UnityOptionCustomizationBackgroundData : UnityOption<CustomizationBackgroundData> {
    public UnityOptionCustomizationBackgroundData(Option<CustomizationBackgroundData> value) : base(value) {}
  }
}
