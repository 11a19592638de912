/*
 * Runs the in-race HUD and its pause menu, and lets controller actions drive the on-screen buttons
 * as touches do. PlayUI holds the serialized scene references, and a derived Init reads them once
 * in its constructor. Init merges pause state, a caller-supplied state and an override into one
 * button state that gates the action images and objects. Pausing stops time through a multiplier
 * and animates the pause panel out of the pause button. PlayUIButton merges touch events with
 * controller actions that it polls every frame.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using Assets.Code.Utils;
using Assets.modules.module_sounds;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.gradient;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.Utilities;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using AdvancedInspector;
using InControl;

namespace Assets.Code.Screens.PlayUI {
  using com.beltelor.LORVARELLib.Reactive;
  /// <summary>
  /// Abstract component holding only scene references; the nested Init reads its private fields
  /// directly, so all wiring happens there.
  /// </summary>
  public abstract class PlayUI : MonoBehaviour {
    [SerializeField, NotNull] TricksBindingOption tricksBindingOpt;
    [SerializeField, NotNull]
    [FormerlySerializedAs("pauseButton")]
    UIClickForwarder _pauseButton;
    /// <summary>
    /// Passed to ControllerUIHelpers.enableImages together with the combined actionsActive state.
    /// </summary>
    [SerializeField, NotNull, Help(HelpType.Info, "Game objects that are shown when actions are on and controller is connected.")] Image[] controllerActionImages;
    /// <summary>
    /// Each object is toggled by enabledOrVisuals() of actionsActive on every change.
    /// </summary>
    [SerializeField, NotNull, Help(HelpType.Info, "Game objects that are shown when actions are on.")] GameObject[] actionGOs;
    [SerializeField, NotNull] SoundInfoOption soundOnPause;
    [SerializeField, NotNull] SoundInfoOption soundOnResume;

    public enum ButtonState: byte {
      Disabled = 0,
      DisabledWithVisuals = 1,
      Enabled = 2,
    }

    public enum PauseState: byte {
      PLAYING = 0,
      PAUSED = 1
    }

    /// <summary>
    /// The most restrictive of the three inputs wins: Disabled over DisabledWithVisuals over
    /// Enabled. For example, PLAYING with Enabled and DisabledWithVisuals gives
    /// DisabledWithVisuals, while PAUSED gives Disabled whatever the other two are.
    /// </summary>
    protected static ButtonState decideButtonState(PauseState state, ButtonState fromPlayScreen, ButtonState fromOverride) {
      // The pause side only ever adds Enabled or Disabled, never DisabledWithVisuals.
      var fromGame = state == PauseState.PAUSED ? ButtonState.Disabled : ButtonState.Enabled;
      return
        (fromGame == ButtonState.Disabled || fromPlayScreen == ButtonState.Disabled || fromOverride == ButtonState.Disabled)
          ? ButtonState.Disabled
          : (fromGame == ButtonState.DisabledWithVisuals || fromPlayScreen == ButtonState.DisabledWithVisuals || fromOverride == ButtonState.DisabledWithVisuals)
            ? ButtonState.DisabledWithVisuals
            : ButtonState.Enabled;
    }

    /// <summary>
    /// Per-session wiring built from a PlayUI; most subscriptions are given backing.gameObject,
    /// while Dispose only disposes tracker.
    /// </summary>
    public abstract class Init: IDisposable {
      public readonly PlayUI backing;
      public virtual CarInput carInput => _carInput;
      public PlayUIButton restart { get; }
      public IObservable<Unit> home { get; }
      protected readonly IRxVal<ButtonState> actionsActive;
      public IRxVal<PauseState> pauseState => _pauseState;
      protected readonly UIClickForwarder pauseButton;
      protected GameObject pauseButtonGO => backing._pauseButton.gameObject;
      public virtual Future<Unit> raceStarted { get; }
      /// <summary>
      /// Starts at Enabled so it does not restrict decideButtonState until a derived class changes
      /// it.
      /// </summary>
      protected readonly IRxRef<ButtonState> actionsActiveOverride = RxRef.a(ButtonState.Enabled);
      protected CarInput _carInput = new CarInput(BaseCar.DriveMode.Nothing, 0);

      protected readonly RxRef<PauseState> _pauseState = new RxRef<PauseState>(PauseState.PLAYING);
      /// <summary>
      /// Created inactive with factor 0; pause turns it on and resume turns it off.
      /// </summary>
      readonly TimeScaleMultiplier stopTime = TimeScaleMultiplier.a(0f, false);
      protected readonly DisposableTracker tracker = new DisposableTracker();
      readonly PausePanelBinding pausePanel;
      /// <summary>
      /// Alpha and position are captured before any tween runs and serve as the targets every pause
      /// animation returns to.
      /// </summary>
      readonly float pauseTintAlpha;
      readonly Vector3 pausePanelPos;

      protected Init(
        PlayUI backing,
        BaseCar car,
        UnityOptionGraphicStyle graphicStyleOpt,
        PausePanelBinding pausePanel,
        IRxVal<ButtonState> actionsEnabled,
        DialogFactory dialogFactory
      ) {
        this.backing = backing;
        this.pausePanel = pausePanel;
        pauseButton = backing._pauseButton;

        // The panel starts hidden; pause shows it again.
        pausePanel.gameObject.SetActive(false);
        pauseTintAlpha = pausePanel.tint.color.a;
        pausePanelPos = pausePanel.panel.position;

        // zip recomputes the combined state whenever the pause state, the enabled input or the
        // override changes.
        actionsActive = RxValOps.zip(_pauseState, actionsEnabled, actionsActiveOverride, decideButtonState);

        ControllerUIHelpers.enableImages(backing.gameObject, actionsActive, backing.controllerActionImages);

        actionsActive.subscribe(backing.gameObject, state => {
          foreach (var go in backing.actionGOs) {
            go.SetActive(state.enabledOrVisuals());
          }
        });

        // pause stuff
        restart = new PlayUIButton(backing, new[] { pausePanel.restart.gameObject }, new[] { InputController.playerActions.reset });
        // The pause sound plays on every press, even when togglePause ends up resuming.
        backing._pauseButton.onClick.subscribe(backing.gameObject, _ => {
          backing.soundOnPause.value.playIfSet();
          togglePause();
        });
        // When the close button is absent, an empty stream stands in, so resume and tint clicks
        // still resume with animation.
        pausePanel.close.value
          .fold(() => Observable<Unit>.empty, close => close.onClick)
          .joinAll(new[] { pausePanel.resume.onClick, pausePanel.tintClickForwarder.onClick })
          .subscribe(backing.gameObject, _ => {
            backing.soundOnResume.value.playIfSet();
            resume(animate: true);
          });
        // Each home click opens a confirmation dialog, and only a true answer gets through.
        home = pausePanel.home.onClick
          .flatMap(_ => dialogFactory.createQuestion("Your level progress will be lost. Are you sure?", "Yes", "No"))
          .filter(a => a)
          .discardValue().share();
        // Restart or a confirmed home resumes without animation, so the panel hides and time runs
        // again at once.
        restart.onClick.join(home).subscribe(backing.gameObject, _ => resume(false));

        // The option loop runs zero or one times.
        foreach (var tricks in backing.tricksBindingOpt.value) {
          // Without a graphic style the tricks container is hidden and no car events are
          // subscribed.
          if (graphicStyleOpt.value.isSome) {
            var tricksGraphicsStyle = graphicStyleOpt.value.@get;
            // back flip icon
            styleGameObjectWithGradientAndOutline(tricks.backFlipAnim.iconAnim.gameObject, tricksGraphicsStyle);
            // back flip text
            styleGameObjectWithGradientAndOutline(tricks.backFlipAnim.textGraphic.gameObject, tricksGraphicsStyle);
            // front flip icon
            styleGameObjectWithGradientAndOutline(tricks.frontFlipAnim.iconAnim.gameObject, tricksGraphicsStyle);
            // front flip text
            styleGameObjectWithGradientAndOutline(tricks.frontFlipAnim.textGraphic.gameObject, tricksGraphicsStyle);
            // wheelie
            styleGameObjectWithGradientAndOutline(tricks.wheelieAnim.gameObject, tricksGraphicsStyle);

            // Only cars that are BaseCarWithWheels give flip and wheelie events.
            foreach (var carWithWheels in F.opt(car as BaseCarWithWheels)) {
              carWithWheels.flipPerformed.subscribe(backing.gameObject, t => {
                var backflip = t._1;
                // The first tuple element picks the back flip animation and sound when true, and
                // the front flip ones otherwise.
                if (backflip) {
                  tricks.backFlipAnim.runAnimations();
                  tricks.backFlipSound.playIfSet(1);
                } else {
                  tricks.frontFlipAnim.runAnimations();
                  tricks.frontFlipSound.playIfSet(1);
                }
              });

              carWithWheels.wheelieState.subscribe(backing.gameObject, state => {
                // Any emitted BACK or FRONT restarts the tween and sound; any other state hides
                // the wheelie graphic.
                if (state == BaseCar.WheelieState.BACK || state == BaseCar.WheelieState.FRONT) {
                  tricks.wheelieAnim.gameObject.SetActive(true);
                  tricks.wheelieAnim.DORestart();
                  tricks.wheelieSound.playIfSet(1);
                }
                else {
                  tricks.wheelieAnim.gameObject.SetActive(false);
                }
              });
            }
          }
          else {
            tricks.container.SetActive(false);
          }
        }

        // Completed at once; derived classes can override raceStarted.
        raceStarted = Future.successful(F.unit);
      }

      /// <summary>
      /// Adds the gradient and outline components when missing, with a fixed outline of distance
      /// 5,5 and count 20.
      /// </summary>
      static void styleGameObjectWithGradientAndOutline(GameObject go, GraphicStyle tricksGraphicsStyle) {
        var tricksGradient = go.EnsureComponent<GradientMultiply>();
        tricksGradient.topColor = tricksGraphicsStyle.graphicColor;
        tricksGradient.bottomColor = tricksGraphicsStyle.gradientColor;

        var tricksOutline = go.EnsureComponent<SuperOutline>();
        tricksOutline.effectDistance = new Vector2(5, 5);
        tricksOutline.count = 20;
        tricksOutline.effectColor = tricksGraphicsStyle.outlineColor;
      }

      /// <summary>
      /// Returns None when the prefab option is empty. Otherwise it creates the module under
      /// uiPositionTransform as its first sibling and binds it to the left and right player
      /// actions.
      /// </summary>
      protected static Option<DualButtonModule.Init> createTilt(
        MonoBehaviour backing, DualButtonOption tiltPrefab, IRxVal<PlayUI.ButtonState> tiltEnabled, Fn<bool> tiltActive,
        Transform uiPositionTransform
      ) {
        var tiltOpt = tiltPrefab.value.map(module => {
          var tilt = UnityEngine.Object.Instantiate(module, uiPositionTransform);
          tilt.transform.SetAsFirstSibling();
          return tilt;
        });
        var maybeInit = tiltOpt.fold(
          () => Option<DualButtonModule.Init>.None,
          module => new DualButtonModule.Init(backing, module, new[] { InputController.playerActions.left }, new[] { InputController.playerActions.right }, tiltActive).some()
        );
        foreach (var tiltInit in maybeInit) ControllerUIHelpers.enableImages(backing.gameObject, tiltEnabled, tiltInit.backing.controllerTiltImages);
          
        foreach (var tiltInit in maybeInit) {
          // Buttons only work when the state is Enabled, so DisabledWithVisuals also turns them
          // off.
          tiltEnabled.subscribe(backing.gameObject, state => {
            tiltInit.enableButtons(state.isEnabled());
          });
        }
        return maybeInit;
      }

      /// <summary>
      /// Back always toggles pause and reports the press as handled.
      /// </summary>
      public virtual bool handleBack() {
        togglePause();
        return true;
      }

      public virtual void completedLevel(float totalTime) { }

      void togglePause() {
        if (_pauseState.value == PauseState.PAUSED) {
          resume(animate: true);
        }
        else if (_pauseState.value == PauseState.PLAYING) {
          pause();
        }
      }

      /// <summary>
      /// Only acts while PLAYING. The state is set first, so actionsActive turns Disabled before
      /// time is stopped and the panel is shown.
      /// </summary>
      public void pause() {
        if (_pauseState.value == PauseState.PLAYING) {
          _pauseState.value = PauseState.PAUSED;
          TestingShortcuts.playUiEnabled = true;
          stopTime.active = true;
          pausePanel.gameObject.SetActive(true);
          animatePause(animateIn: true, onAnimationComplete: F.none<Action>());
        }
      }

      /// <summary>
      /// Only acts while PAUSED. The state flips at once, but with animation time stays stopped
      /// until the panel's scale tween completes.
      /// </summary>
      protected void resume(bool animate) {
        if (_pauseState.value == PauseState.PAUSED) {
          _pauseState.value = PauseState.PLAYING;
          if (animate) {
            animatePause(animateIn: false, onAnimationComplete: F.some<Action>(() => stopTime.active = false));
          }
          else {
            pausePanel.gameObject.SetActive(false);
            stopTime.active = false;
          }
        }
      }

      /// <summary>
      /// Pausing grows the panel from the pause button's position at scale 0 to its stored position
      /// at scale 1 and fades the tint from 0 to its stored alpha; resuming runs the reverse.
      /// SetUpdate(true) makes the tweens independent of the time scale, so they still play while
      /// stopTime holds time at zero.
      /// </summary>
      void animatePause(bool animateIn, Option<Action> onAnimationComplete) {
        // Kills the tweens of the last pause or resume, so their completion cannot undo this one.
        DOTween.Kill(pausePanel.tint);
        DOTween.Kill(pausePanel.panel);
        // The panel is shown even when animating out, because its tweens must be visible.
        pausePanel.gameObject.SetActive(true);
        // Read on each call so the animation follows the button's current position.
        var pauseButtonPos = backing._pauseButton.transform.position;
        pausePanel.tint.gameObject.SetActive(true);
        pausePanel.tint.applyAlpha(animateIn ? 0 : pauseTintAlpha);
        pausePanel.tint
          .DOFade(endValue: animateIn ? pauseTintAlpha : 0, duration: .15f)
          .SetUpdate(true)
          .OnComplete(() => pausePanel.tint.gameObject.SetActive(animateIn));
        pausePanel.panel.transform.position = animateIn ? pauseButtonPos : pausePanelPos;
        pausePanel.panel.transform
          .DOMove(animateIn ? pausePanelPos : pauseButtonPos, .2f)
          .SetUpdate(true)
          .SetEase(Ease.InOutQuad);
        // Scale is reset before the tween so an interrupted earlier tween cannot leave it partly
        // scaled.
        pausePanel.panel.localScale = animateIn ? Vector3.zero : Vector3.one;
        pausePanel.panel
          .DOScale(animateIn ? 1 : 0, .2f)
          .SetUpdate(true)
          .SetEase(Ease.InOutQuad)
          .OnComplete(() => {
            // The 0.2s scale tween outlasts the 0.15s fade, so hiding the panel and the completion
            // action run after both are done.
            if (!animateIn) pausePanel.gameObject.SetActive(false);
            foreach (var a in onAnimationComplete) a();
          });
      }

      public void Dispose() => tracker.Dispose();
    }

    /// <summary>
    /// One logical button fed by touches on several objects and by controller actions.
    /// </summary>
    public class PlayUIButton {
      readonly ImmutableList<Option<UIDownScaleWithSound>> uiDownScales;
      readonly ImmutableList<Option<UIRotation>> uiRotations;
      readonly ImmutableList<UIDownUpForwarder> downUpForwarders;
      readonly Fn<bool> isActive;
      public readonly IObservable<Unit> onUp;
      public readonly IObservable<Unit> onDown;
      public readonly IObservable<Unit> onClick;
      public IList<PlayerAction> actions;
      bool isControllerDown;

      public PlayUIButton(
        MonoBehaviour mono, ICollection<GameObject> objects, IList<PlayerAction> actions,
        IList<Fn<bool>> others = null, Fn<bool> isActive = null
      ) {
        this.actions = actions;
        // Without a predicate the button is always active; others defaults to an empty list.
        isActive = isActive ?? (() => true);
        this.isActive = isActive;
        others = others ?? ImmutableList<Fn<bool>>.Empty;

        var onControllerUp = new Subject<Unit>();
        var onControllerDown = new Subject<Unit>();

        downUpForwarders = objects.Select(go => go.EnsureComponent<UIDownUpForwarder>()).ToImmutableList();
        var downs = downUpForwarders.Select(forwarder => forwarder.onDown).ToList();
        // Downs and clicks pass only while isActive holds, but ups are never filtered, so a
        // release is still reported.
        var downsObservable = downs.joinAll()
          .filter(_ => isActive());
        var ups = downUpForwarders.Select(forwarder => forwarder.onUp).ToList();
        var upsObservable = ups.joinAll();
        var clicks = objects.Select(go => go.EnsureComponent<UIClickForwarder>().onClick).ToList();
        var clicksObservable = clicks.joinAll()
          .filter(_ => isActive());

        uiDownScales = objects.Select(
          go => F.opt(go.GetComponent<UIDownScaleWithSound>())
        ).ToImmutableList();
        uiRotations = objects.Select(
          go => F.opt(go.GetComponent<UIRotation>())
        ).ToImmutableList();

        onUp = upsObservable.join(onControllerUp);
        onDown = downsObservable.join(onControllerDown);
        // A controller press counts as a click when it is released, through onControllerUp.
        onClick = clicksObservable.join(onControllerUp);

        // Edge detection on isControllerDown gives exactly one down and one up per controller
        // press, whether it comes from an action or one of the others predicates.
        ASync.EveryFrame(mono, () => {
          var active = isActive() && (
            actions.anyGCFree(a => (bool)a) ||
            others.anyGCFree(a => a())
           );
          if (active) {
            if (!isControllerDown) {
              onControllerDown.push(F.unit);
              isControllerDown = true;
              simulateUITouch(isControllerDown);
            }
          } else {
            if (isControllerDown) {
              onControllerUp.push(F.unit);
              isControllerDown = false;
              simulateUITouch(isControllerDown);
            }
          }
          return true;
        });
      }

      /// <summary>
      /// True only while active and either a touch forwarder or the controller holds the button.
      /// </summary>
      public bool isDown => isActive() && (downUpForwarders.anyGCFree(f => f.isDown) || isControllerDown);

      /// <summary>
      /// Mirrors a controller press on the scale and rotation effects as if touched, skipping
      /// components that are not active and enabled.
      /// </summary>
      void simulateUITouch(bool isDown) {
        foreach (var scale in uiDownScales) {
          foreach (var downScale in scale) {
            if (downScale.isActiveAndEnabled) {
              if (isDown) downScale.pointerDown();
              else downScale.pointerUp();
            }
          }
        }
        foreach (var rotation in uiRotations) {
          foreach (var r in rotation) {
            if (r.isActiveAndEnabled) r.rotate = isDown;
          }
        }
      }
    }
  }
}
