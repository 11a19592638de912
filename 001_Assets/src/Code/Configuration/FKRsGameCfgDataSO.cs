/*
 * Unity asset holding one serialized FKRs config data block; new assets start from the data that
 * DefaultGameConfigs.fkrs builds from two none values.
 */
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Configuration {
    public class FKRsGameCfgDataSO : UnityEngine.ScriptableObject {
        [SerializeField, NotNull]
        private FKRsGameCfgData _cfgData = DefaultGameConfigs.fkrs(F.none_, F.none_).data;

        public FKRsGameCfgData cfgData => _cfgData;
    }
}
