using Assets.modules.module_sounds;
using UnityEngine;

namespace Assets.Code.Firefighters {
  /// <summary>A fire on a level: water puts it out, with its sound, and it is gone.</summary>
  public class FirefighterFire : MonoBehaviour {
    public SoundInfo extinguishedSound;
    [SerializeField] float secondsOfWaterToPutOut = 2;

    public bool burning => secondsOfWaterToPutOut > 0;

    public void douse(float seconds) {
      if (!burning) return;
      secondsOfWaterToPutOut -= seconds;
      if (burning) return;
      extinguishedSound.playIfSet();
      gameObject.SetActive(false);
    }
  }
}
