/*
 * A toggle that, each time it is turned on, briefly enlarges the animateOnEnable transform and
 * then returns it to normal size.
 */
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  public class AnimatedToggleBinding : ToggleBinding {
    [SerializeField, NotNull] Transform animateOnEnable;

    public override void setEnabled(bool enabled) {
      base.setEnabled(enabled);

      if (enabled) {
        // The transform grows by 15% over 0.15 seconds, then the single yo-yo loop plays it back
        // once.
        Tweener
          .tweenScaleRelative(animateOnEnable, Vector3.one * 1.15f, Eases.quadOut, 0.15f)
          .managed(TweenManager.Loop.singleYoYo)
          .play(true);
      }
    }
  }
}
