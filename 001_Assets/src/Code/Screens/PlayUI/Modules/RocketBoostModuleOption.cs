/*
 * Closes the generic UnityOption over RocketBoostModule as a serializable concrete class.
 */
using com.beltelor.LORVARELLib.unity_serialization;

namespace Assets.Code.Screens.PlayUI.Modules {
  [System.Serializable]
  public class RocketBoostModuleOption : UnityOption<RocketBoostModule> {}
}
