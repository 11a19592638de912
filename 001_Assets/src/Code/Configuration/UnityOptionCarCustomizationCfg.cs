/*
 * Serializable optional car customization config for Unity, whose constructor passes an existing
 * Option straight to the base.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;


namespace Assets.Code.Configuration
{
    [Serializable]
    public class UnityOptionCarCustomizationCfg : UnityOption<CarCustomizationCfg>
    {
        public UnityOptionCarCustomizationCfg(Option<CarCustomizationCfg> value) : base(value) { }
    }
}
