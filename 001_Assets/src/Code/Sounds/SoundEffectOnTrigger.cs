/*
 * Plays the inherited sound at the collider's position when a Body-layer object enters this 2D
 * trigger, optionally only once.
 */
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Components.Interfaces;
using unity_setting_handles;
using UnityEngine;

namespace Assets.Code.Sounds {
  internal class SoundEffectOnTrigger : SoundEffectPlayer, IMB_OnTriggerEnter2D {
    public bool onlyOnce;
    private bool triggered;

    public void OnTriggerEnter2D(Collider2D collision) {
      // Only Body-layer hits set triggered, so other layers never use up the single play.
      if (onlyOnce && triggered) { return; }
      if (collision.gameObject.layer == (int) Layers.Body) {
        triggered = true;
        playAtPosition(collision.transform.position);
      }
    }
  }
}
