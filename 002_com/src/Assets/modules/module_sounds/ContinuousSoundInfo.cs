using UnityEngine;

namespace Assets.modules.module_sounds {
  /// <summary>A sound that plays on while something lasts, as a car's driving on a ground.</summary>
  public class ContinuousSoundInfo : ScriptableObject {}
}
