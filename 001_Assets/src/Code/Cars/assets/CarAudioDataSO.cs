using UnityEngine;

namespace Assets.Code.Cars.assets {
  /// <summary>
  /// The sounds of a car while it drives. The main scene holds the one that cars without sounds of
  /// their own drive with.
  /// </summary>
  [CreateAssetMenu(menuName = "Game/Car audio data")]
  public class CarAudioDataSO : ScriptableObject {}
}
