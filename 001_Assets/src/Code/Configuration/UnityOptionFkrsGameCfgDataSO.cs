/*
 * Serializable optional reference to an FKRs config data asset.
 */
using System;
using com.beltelor.LORVARELLib.unity_serialization;

namespace Assets.Code.Configuration {
    [Serializable]
    public class UnityOptionFkrsGameCfgDataSO : UnityOption<FKRsGameCfgDataSO> {}
}
