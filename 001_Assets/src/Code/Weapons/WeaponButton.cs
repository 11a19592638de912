/*
 * A Unity component holding three state visuals, a set of icon images and a click forwarder, with
 * a nested Init that binds it to one weapon model. At construction Init gives every icon the
 * model's UI sprite and exposes the forwarder's click stream. setState turns on the one GameObject
 * that matches the given state and turns off the other two. playCtaAnimation runs a scale bounce,
 * first disposing any animation still running from an earlier call.
 */
using System;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using static com.beltelor.LORVARELLib.Functional.F;
using static com.beltelor.LORVARELLib.Extensions.AnyExts;


namespace Assets.Code.Weapons {
  using com.beltelor.LORVARELLib.Reactive;
  public class WeaponButton : MonoBehaviour {
    [SerializeField] [NotNull] private GameObject enabledGO;
    [SerializeField] [NotNull] private GameObject disabledGO;
    [SerializeField] [NotNull] private GameObject selectedGO;

    [SerializeField] [NotNull] private Image[] icons; 
    
    [SerializeField] [NotNull] private UIClickForwarder click;
    
    public class Init {
      private readonly WeaponButton backing;
      public readonly WeaponModel model;
      public IObservable<Unit> onClick => backing.click.onClick;
      private Option<TweenManager> runningAnim = F.none_;

      public Init(WeaponButton backing, WeaponModel model) {
        this.backing = backing;
        this.model = model;
        foreach (var icon in backing.icons) {
          icon.sprite = model.data.uiIcon;
        }
      }

      public enum State { Locked, Unlocked, Selected}
      public void setState(State state) {
        backing.enabledGO.SetActive(state == State.Unlocked);
        backing.disabledGO.SetActive(state == State.Locked);
        backing.selectedGO.SetActive(state == State.Selected);
      }

      public void playCtaAnimation() {
        // Disposing the previous timeline first keeps two tweens from driving the same transform's
        // scale at once when this is called repeatedly.
        foreach (var tweenManager in runningAnim) tweenManager.Dispose();
        // Scales from 1 up to 1.3 with a bounce ease over 0.7, then back to 1 linearly over 0.2,
        // for 0.9 in all; the manager is kept so the next call can stop it.
        runningAnim =
          TweenTimeline.builder()
            .append(Tweener.tweenScale(backing.transform, Vector3.one, Vector3.one * 1.3f, Eases.bounceOut, 0.7f))
            .append(Tweener.tweenScale(backing.transform, Vector3.one * 1.3f, Vector3.one, Eases.linear, 0.2f))
            .build().managed().play().some();
      }
    }
  }
}
