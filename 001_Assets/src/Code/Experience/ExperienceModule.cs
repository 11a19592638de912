/*
 * Holds three serialized uint tables as a ScriptableObject asset. Each getter wraps its array as
 * NonEmpty and unwraps it without a check, relying on the NonEmpty validation attribute.
 */
using UnityEngine;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.validations;

namespace Assets.Code.Experience {
  public class ExperienceModule : ScriptableObject {
    [SerializeField, NonEmpty] uint[] _playerLevelExp;
    [SerializeField, NonEmpty] uint[] _levelExpGain;
    [SerializeField, NonEmpty] uint[] _extraLevelExpGain;

    public NonEmpty<uint[]> playerLevelExp {
      // Each access builds a new wrapper around the same array.
      get { return _playerLevelExp.toNonEmpty().__unsafeGetValue; }
    }

    public NonEmpty<uint[]> levelExpGain {
      get { return _levelExpGain.toNonEmpty().__unsafeGetValue; }
    }

    public NonEmpty<uint[]> extraLevelExpGain {
      get { return _extraLevelExpGain.toNonEmpty().__unsafeGetValue; }
    }
  }
}
