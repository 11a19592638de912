/*
 * Plays a star reveal by restarting its DOTween animation and particles, then plays the optional
 * sound after soundEffectDelay seconds. setActive shows a static state without playing, either
 * jumping to the one-second mark or rewinding.
 */
namespace Assets.Code.Screens.Bindings {
  using System.Runtime.CompilerServices;
  using com.beltelor.LORVARELLib.Concurrent;
  using com.beltelor.LORVARELLib.Logger;
  using Assets.modules.module_sounds;
  using com.beltelor.LORVARELLib.Components.Interfaces;
  using DG.Tweening;
  using UnityEngine;

  public class StarWithParticlesBinding : MonoBehaviour, IMB_OnEnable {
    public DOTweenAnimation animation;
    public ParticleSystem particles;
    public SoundInfo soundEffect;
    public float soundEffectDelay;

    public void animate() {
      animation.DORestart();
      animation.DOPlay();
      particles.Play();

      ASync.WithDelay(soundEffectDelay,
        () => {
          if (soundEffect) soundEffect.play();
        }
      );
    }

    public void setActive(bool active) {
      // Pausing first stops a running animate() from carrying on past the chosen position.
      animation.DOPause();

      if (active) {
        animation.DOGoto(1f);
      }
      else {
        animation.DORewind();
      }
    }

    /// <summary>
    /// Clears particles left over from an earlier animate() so they don't show when the object is
    /// enabled again.
    /// </summary>
    public void OnEnable() {
      particles.Clear();
    }
  }
}
