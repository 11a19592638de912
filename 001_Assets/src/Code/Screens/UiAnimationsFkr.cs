/*
 * Builds a shake on a transform's Z-axis local rotation. After the delay, it tilts from zero to
 * -amplitude, swings four times between the two extremes, and returns to zero. The timeline is
 * wrapped as a managed TweenManager with the chosen loop mode and the caller's name, file and
 * line. It is tracked by the GameObject's disposable tracker so its lifetime follows that object.
 */
using com.beltelor.LORVARELLib.Tween.fun_tween;
using UnityEngine;
using static com.beltelor.LORVARELLib.Tween.fun_tween.Eases;
using static com.beltelor.LORVARELLib.Tween.fun_tween.Tweener;
using static com.beltelor.LORVARELLib.Tween.fun_tween.TweenTimeline;
using static com.beltelor.LORVARELLib.Tween.fun_tween.TweenTime;
using static com.beltelor.LORVARELLib.Tween.fun_tween.TweenManager.Loop;
using System;
using System.Runtime.CompilerServices;
using TMPro;
using Code.Screens.Dialog;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;

namespace Assets.Code.Screens {
  public static class UiAnimationsFkr {
    public static TweenManager createShakeAnimation(
      Transform transform, float delay, TweenManager.Loop loop, int amplitude,
      [CallerMemberName] string callerMemberName = "", 
      [CallerFilePath] string callerFilePath = "",
      [CallerLineNumber] int callerLineNumber = 0
    ) {
      // Opening tilt to -amplitude over 0.15 s.
      var rotateRight = tweenLocalRotation(transform, Vector3.zero, Vector3.forward * -amplitude, quadIn, 0.15f);
      // With toRight true, it goes from -amplitude to +amplitude; with false, it goes back. Each
      // swing takes 0.05 s. For amplitude 10, the pairs are -10→10 and 10→-10.
      Func<bool, Tweener<Vector3, Transform>> createRotation = toRight => tweenLocalRotation(
        transform, Vector3.forward * amplitude * (toRight ? -1 : 1), Vector3.forward * amplitude * (toRight ? 1 : -1), quadInOut, 0.05f
      );
      // Total length is 0.15 + 4×0.05 + 0.05 = 0.4 s, starting after delay.
      var tweenShakeTimeline = TweenTimeline.builder()
        .insert(delay, sequential(
          rotateRight,
          createRotation(true),
          createRotation(false),
          createRotation(true),
          createRotation(false),
          tweenLocalRotation(transform, Vector3.forward * -amplitude, Vector3.zero, quadOut, 0.05f)
        ).build()
      ).build();
      // Caller info comes from the Caller* attributes of this method, so the manager is labelled
      // with the site that requested the shake.
      var tm =  tweenShakeTimeline.@managed(loop, default(TweenTime), callerMemberName, callerFilePath, callerLineNumber);
      // Tracking the manager on the object's tracker ties its disposal to that GameObject.
      transform
        .gameObject
        .asDisposableTracker()
        .track(tm);
      return tm;
    }
  }
}
