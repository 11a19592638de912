/*
 * Gives Unity a concrete, non-generic serializable type for an optional garage background binding,
 * and the constructor passes the option to the base.
 */
using System;
using Assets.Code.Screens.CarCustomization;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;

namespace Assets.Code {
  [Serializable]
  public class UnityOptionGarageBackground : UnityOption<CarCustomizationGarageBinding> {
    public UnityOptionGarageBackground(Option<CarCustomizationGarageBinding> value) : base(value) {}
  }
}
