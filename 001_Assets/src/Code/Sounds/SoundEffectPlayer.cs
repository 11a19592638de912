using Assets.modules.module_sounds;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>Plays its sound as heard by the camera: the farther away it happens, the fainter, silent from maxDistance on.</summary>
  public class SoundEffectPlayer : MonoBehaviour {
    [SerializeField, NotNull] SoundInfo sound;
    [SerializeField] float maxDistance = 50;

    protected void playAtPosition(Vector3 position) =>
      sound.play(1 - Mathf.Clamp01(Vector3.Distance(Camera.main.transform.position, position) / maxDistance));
  }
}
