using System;
using DG.Tweening;

namespace com.beltelor.LORVARELLib.Extensions {
  public static class TweenExts {
    /// <summary>Disposing it kills the tween.</summary>
    public static IDisposable toDisposable(this Tween t) => new TweenDisposable(t);

    sealed class TweenDisposable : IDisposable {
      Tween tween;
      public TweenDisposable(Tween tween) { this.tween = tween; }

      public void Dispose() {
        tween?.Kill();
        tween = null;
      }
    }
  }
}
