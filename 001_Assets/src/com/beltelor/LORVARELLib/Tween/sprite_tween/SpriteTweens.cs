using com.beltelor.LORVARELLib.Tween.fun_tween;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Tween.sprite_tween {
  public static class SpriteTweens {
    /// <summary>Shows the frames one after another, each for an equal share of the eased time.</summary>
    public static Tweener<int, SpriteRenderer> tweenSpriteFrames(
      SpriteRenderer renderer, Sprite[] frames, Ease ease, float time
    ) => Tweener.a(
      TweenOps.tween((s, e, t) => Mathf.Clamp(Mathf.FloorToInt(Mathf.LerpUnclamped(s, e + 1, t)), s, e), 0, frames.Length - 1, false, ease, time),
      renderer,
      (frame, r, _) => {
        r.sprite = frames[frame];
        return frame;
      }
    );
  }
}
