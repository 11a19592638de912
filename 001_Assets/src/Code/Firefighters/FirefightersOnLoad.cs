/*
 * On level load, it gives the shared extinguished sound to every FirefighterFire in the scene that
 * has none, and keeps any sound already set.
 */
using UnityEngine;
using Assets.Code.Models;
using Assets.modules.module_sounds;

namespace Assets.Code.Firefighters {
  public class FirefightersOnLoad : MonoBehaviour, IOnLevelLoad {
    public SoundInfo extinguishedSound;

    public void run() {
      FirefighterFire[] fires = FindObjectsOfType<FirefighterFire>();
      foreach(FirefighterFire fire in fires) {
        if (!fire.extinguishedSound) {
          fire.extinguishedSound = extinguishedSound;
        }
      }
    }
  }
}
