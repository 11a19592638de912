/*
 * Wraps the serialized level text, level transform and gradient block bar of an experience display
 * for runtime use. Init builds the block bar's own Init in its constructor and disposes it in
 * Dispose, so the caller owns Init and must dispose it.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.BlockBar;
using com.beltelor.LORVARELLib.Components.gradient;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELLib.Extensions;
using Assets.Code.Models;

namespace Assets.Code.Experience {
  public class ExperienceBinding : MonoBehaviour {
    [SerializeField, NotNull] Text _number;
    [SerializeField, NotNull] Transform _levelTransform;
    [SerializeField, NotNull] GradientSimpleBlockBar experienceBlockBar;

    public class Init : IDisposable {
      readonly ExperienceBinding backing;
      public Transform levelTransform { get { return backing._levelTransform; } }
      public Text number { get { return backing._number; } }

      readonly GradientSimpleBlockBar.Init blockBar;

      public Init(ExperienceBinding backing) {
        this.backing = backing;
        this.blockBar = new GradientSimpleBlockBar.Init(backing.experienceBlockBar);
      }

      /// <summary>
      /// Passes the value straight to the block bar; no range is checked here.
      /// </summary>
      public void refreshExp(float progress) => blockBar.setProgress(progress);

      public void setLevelText(string levelText) => backing._number.text = levelText;

      public void setActive(bool active) => backing.gameObject.SetActive(active);

      public void Dispose() => blockBar.Dispose();
    }
  }
}
