/*
 * Clickable coin whose visuals CoinClicker drives: reset restores both scales and stops both
 * particle systems, waitToBeClicked starts the spray, and explode pulses the coin away before
 * switching from spray to explosion.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.LevelFinish {
  public class CoinToClick : MonoBehaviour {
    [NotNull]
    public Transform forMovingLocally;
    
    [SerializeField, NotNull]
    Transform forPulse;

    [SerializeField, NotNull]
    ParticleSystem explosion;

    [SerializeField, NotNull]
    ParticleSystem spray;
    
    [SerializeField, NotNull]
    Image coinImage;

    public void setCoinSprite(Sprite sprite) {
      coinImage.sprite = sprite;
    }

    /// <summary>
    /// Splits the duration into thirds; with 300 ms each step is 0.1s, so the coin grows to 1.3x in
    /// 0.1s, holds for 0.1s, then shrinks to zero in 0.1s.
    /// </summary>
    private static void pulse(Transform objectTransform, Duration duration) {
      var stepTime = duration.seconds / 3f;

      var pling = objectTransform.DOScale(Vector3.one * 1.3f, stepTime);
      pling.SetEase(Ease.OutQuad);
      
      var bang = objectTransform.DOScale(Vector3.zero, stepTime);
      bang.SetEase(Ease.OutQuad);
      
      DOTween.Sequence()
        .Append(pling)
        .AppendInterval(stepTime)
        .Append(bang)
        .Play();
    }

    public void explode() {
      var duration = 300.millis();
      pulse(forPulse, duration);

      // The 0.4s delay outlasts the 0.3s pulse, so the particles switch after the coin has shrunk
      // away.
      ASync.WithDelay(0.4f, () => {
        spray.Stop();
        explosion.Play();
      }, this);      
    }
    
    public void reset() {
      this.transform.localScale = Vector3.one;
      forPulse.localScale = Vector3.one;
      spray.Stop();
      explosion.Stop();
    }
    
    public void waitToBeClicked() {
      spray.Play();
    }
  }
}
