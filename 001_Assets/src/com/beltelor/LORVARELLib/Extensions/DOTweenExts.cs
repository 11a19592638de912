/*
 * Turns a DOTween tween into an IDisposable so it can be stopped together with other disposables;
 * Dispose kills it only while it is still active, and leaves a finished or killed tween alone.
 */
using System;
using DG.Tweening;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class DOTweenExts {
    /// <summary>Disposing kills the tween where it stands, without completing it.</summary>
    public static IDisposable toDisposable(this DG.Tweening.Tween tween) => new TweenDisposable(tween);

    sealed class TweenDisposable : IDisposable {
      readonly DG.Tweening.Tween tween;

      public TweenDisposable(DG.Tweening.Tween tween) { this.tween = tween; }

      public void Dispose() {
        if (tween.IsActive()) tween.Kill();
      }
    }
  }
}
