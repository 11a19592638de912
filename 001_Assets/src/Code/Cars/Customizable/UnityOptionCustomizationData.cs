/*
 * Optional customization data as a concrete serializable class that Unity can keep in a field.
 */
using System;
using com.beltelor.LORVARELLib.unity_serialization;

namespace Assets.Code.Cars.Customizable {
  [Serializable]
  public class UnityOptionCustomizationData : UnityOption<CustomizationData> {}
}
