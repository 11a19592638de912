/*
 * Wraps an optional LevelCfg in a concrete serializable UnityOption subtype, handing the value to
 * its base constructor.
 */
using System;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;

namespace Assets.Code.Configuration {
  [Serializable] public class UnityOptionLevelCfg : UnityOption<LevelCfg> { public UnityOptionLevelCfg(Option<LevelCfg> value) : base(value) { } }
}
