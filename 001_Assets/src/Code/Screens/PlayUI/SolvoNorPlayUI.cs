/*
 * Sets up the play screen for one of two modes: driving a car armed with weapons, or running on
 * foot as a hero. InitCar hides the hero UI and shows a weapon selection panel. Once weapons are
 * picked, it completes raceStarted, mounts both weapons on the car, and lets a cooldown button
 * toggle between them. An optional controls tutorial keeps the weapon switch, go and tilt controls
 * disabled until it completes, and a player preference records completion. InitHero disables the
 * standard controls, binds jump to a button and, on the first run, holds the car still until the
 * first jump click.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Cars;
using Assets.Code.Screens.PlayUI.Modules;
using Assets.Code.SolvoNor;
using Assets.Code.Weapons;
using Assets.modules.module_sounds;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using static com.beltelor.LORVARELLib.Data.DurationExts;
using static com.beltelor.LORVARELLib.Functional.F;
using static com.beltelor.LORVARELLib.Reactive.RxValOps;
using static Assets.modules.code_events.Events.CodeEventExts;
using static com.beltelor.ObroVia.Components.Controller.InputController;
using static com.beltelor.LORVARELLib.Tween.fun_tween.Tweener;
using static com.beltelor.LORVARELLib.Tween.fun_tween.Eases;
using static com.beltelor.LORVARELLib.Tween.fun_tween.TweenManagerExts;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// Holds the scene references for both modes; InitCar and InitHero read these fields through
  /// their backing argument.
  /// </summary>
  public class SolvoNorPlayUI : StandardPlayUI {
    [SerializeField, NotNull] private SolvoNorHeroCar _heroCarPrefab;
    [SerializeField, NotNull] private UIDownUpForwarder jumpClick;
    [SerializeField, NotNull] private GameObject[] heroSpecificUI;
    [SerializeField, NotNull] private GameObject[] carSpecificUI;
    [SerializeField, NotNull] private WeaponSelectPanel weaponPanel;
    [SerializeField, NotNull] private CooldownModule weaponButton;
    [SerializeField, NotNull] private GameObject _runnerTutorial;
    [SerializeField, NotNull] private GameObject _weaponSwitchPointer;
    [SerializeField, NotNull] private GameObject _goPointer;
    /// <summary>
    /// How long InitHero.initiateDeath waits after starting the car's death before it invokes the
    /// onDeath callback.
    /// </summary>
    [SerializeField] private Duration deathDelay;
    /// <summary>
    /// Length of the scale tween on each weapon switch after the first; the initial selection uses
    /// 0.01 seconds instead.
    /// </summary>
    [SerializeField] private Duration weaponScaleDuration;
    /// <summary>
    /// Cooldown given to the SimpleCooldownModule that drives the weapon swap button.
    /// </summary>
    [SerializeField] private Duration weaponSwapCoooldown;

    public SolvoNorHeroCar heroCarPrefab => _heroCarPrefab;
      
    public class InitCar : Init {
      private readonly BaseCar car;
      public override Future<Unit> raceStarted { get; }
      private readonly Option<CarSprites> carSprites;

      public InitCar(
        SolvoNorPlayUI backing, StandardPlayUIParameters parameters, WeaponUpgradeData.Init weaponData,
        BaseCar car, Option<SolvoNorControlsTutorialLevel> controlsTutorialOpt,
        IRxRef<ButtonState> goEnabled, IRxRef<ButtonState> tiltEnabled,
        Option<SoundInfo> weaponSelectSound
      ) : base(backing, parameters) {
        this.car = car;

        // None when the car has no player car, in which case initWeapon parents the weapons to the
        // car body.
        carSprites = car.maybePlayerCar.map(a => a.sprites);

        // Each mode shows its own UI group and hides the other's, so the screen looks right
        // whichever Init was built last.
        foreach (var go in backing.heroSpecificUI) go.SetActive(false);
        foreach (var go in backing.carSpecificUI) go.SetActive(true);
        backing._runnerTutorial.SetActive(false);
        var wPanel = backing.weaponPanel;
        var panel = new WeaponSelectPanel.Init(wPanel, weaponData.weapons, weaponSelectSound);
        tracker.track(panel);
        // Stays pending until the player confirms a weapon pair, then completes inside the
        // selection callback below.
        raceStarted = Future<Unit>.async(out var _raceStarted);
        tracker.track(panel.onWeaponsSelected.onCompleteCancellable(selectedWeapons => {
          _raceStarted.complete(F.unit);
          wPanel.gameObject.SetActive(false);
          var (weapon, superWeapon) = selectedWeapons;
          // Index 0 is the super weapon and index 1 the regular one; isFirstWeapon true means the
          // super weapon is active.
          var wDatas = new[] {initWeapon(superWeapon), initWeapon(weapon)};
          var isFirstWeapon = RxRef.a(true);
          var weaponCooldown = new SimpleCooldownModule(
            backing.weaponButton, actionsActive.isEnabled(), playerActions.x,
            backing.weaponSwapCoooldown, false
          );
          // Each click that the cooldown lets through flips between the two weapons.
          weaponCooldown.onClick.subscribe(tracker, _ => isFirstWeapon.value = !isFirstWeapon.value);
          tracker.track(weaponCooldown);
          // Marks the first callback so the initial weapon state is applied almost instantly
          // instead of with a visible tween.
          var started = false;
          isFirstWeapon.subscribe(tracker, first => {
            var data = first ? wDatas[0] : wDatas[1];
            changeWeaponsSelected(wDatas, data.weaponBinding, started ? backing.weaponScaleDuration : 0.01f.second());
            // The button shows the inactive weapon's icon, the one a click would switch to.
            backing.weaponButton.fireImage.sprite = (first ? wDatas[1] : wDatas[0]).uiIcon;
            started = true;
          });
          // If the preference says the tutorial was already done, the tutorial is destroyed and
          // skipped; otherwise it is paired with the preference so completion can be saved.
          foreach (var tutorial in controlsTutorialOpt.flatMap(tutorial => {
            var tutorialCompletedPrefVal = PrefVal.player.boolean("controls-tutorial-completed", false);
            if (tutorialCompletedPrefVal.value) {
              tutorial.destroy();
              return Option<(SolvoNorControlsTutorialLevel, PrefVal<bool>)>.None;
            }
            return (tutorial, tutorialCompletedPrefVal).some();
          })) {
            var (tut, tutorialCompletedPrefVal) = tutorial;
            var init = new SolvoNorControlsTutorialLevel.Init(tut, isFirstWeapon);
            // Saving completion here makes later sessions destroy the tutorial instead of running
            // it again.
            tracker.track(init.completed.toFuture().onCompleteCancellable(_ => tutorialCompletedPrefVal.value = true));
            tracker.track(init);
            init.weaponSwitchEnabled.subscribe(tracker, backing._weaponSwitchPointer.SetActive);
            init.goEnabled.subscribe(tracker, backing._goPointer.SetActive);
            // The weapon button is enabled when the tutorial has completed or currently allows
            // weapon switching; otherwise it stays visible but dimmed.
            init.completed.zip(init.weaponSwitchEnabled, or2).subscribe(tracker, enabled => {
              actionsActiveOverride.value = enabled 
                ? ButtonState.Enabled
                : ButtonState.DisabledWithVisuals;
              setButtonImagesColor(backing.weaponButton.gameObject, enabled);
            });
            // The go button follows the same rule, using the tutorial's goEnabled stage.
            init.completed.zip(init.goEnabled, or2).subscribe(tracker, enabled => {
              goEnabled.value = enabled 
                ? ButtonState.Enabled
                : ButtonState.DisabledWithVisuals;
              setButtonImagesColor(backing.goButtonImageGO, enabled);
            });
            // Tilt has no tutorial stage of its own and unlocks only when the whole tutorial
            // completes.
            init.completed.subscribe(tracker, 
              enabled => tiltEnabled.value = enabled ? ButtonState.Enabled : ButtonState.DisabledWithVisuals
            );
          }
        }));
      }

      /// <summary>
      /// Mounts the weapon's current upgrade prefab at the car's weapon slot for that weapon if the
      /// sprites define one, else on the car body. The local position is zeroed so it sits exactly
      /// on that parent.
      /// </summary>
      WeaponInitData initWeapon(WeaponModel model) {
        var weaponPosition = carSprites.flatMap(sprites => sprites.getWeaponPosition(model.data));
        var parent = weaponPosition.getOrElse(car.body.transform);
        var currentWeapon = model.getCurrentLevelUpgrade.prefab.clone(parent: parent);
        currentWeapon.transform.localPosition = Vector3.zero;
        return new WeaponInitData(currentWeapon, model.data.uiIcon);
      }

      /// <summary>
      /// Changes only alpha, 1 when enabled and 0.5 when not, keeping every child image's RGB.
      /// </summary>
      static void setButtonImagesColor(GameObject go, bool enabled) {
        var alpha = enabled ? 1f : 0.5f;
        foreach (var image in go.GetComponentsInChildren<Image>()) {
          image.color = image.color.withAlpha(alpha);
        }
      }

      /// <summary>
      /// Pairs a mounted weapon with the icon used on the swap button.
      /// </summary>
      private struct WeaponInitData : IEquatable<WeaponInitData> {
        public readonly WeaponUpgradeBinding weaponBinding;
        public readonly Sprite uiIcon;

        public WeaponInitData(WeaponUpgradeBinding weaponBinding, Sprite uiIcon) {
          this.weaponBinding = weaponBinding;
          this.uiIcon = uiIcon;
        }

        public override string ToString() =>
          $"WeaponInitData(weaponBinding: {weaponBinding}, uiIcon: {uiIcon})";

        public override int GetHashCode() {
          unchecked {
            var hashCode = 0;
            // Standard 397 multiply-xor combine with null fields counted as 0; for example, two
            // null fields give 0.
            hashCode = (hashCode * 397) ^ (weaponBinding == null ? 0 : weaponBinding.GetHashCode());
            hashCode = (hashCode * 397) ^ (uiIcon == null ? 0 : uiIcon.GetHashCode());
            return hashCode;
          }
        }

        public bool Equals(WeaponInitData other) =>
          weaponBinding.Equals(other.weaponBinding) && uiIcon.Equals(other.uiIcon);

        public override bool Equals(object obj) {
          if (obj == null) return false;
          return obj is WeaponInitData data && Equals(data);
        }

        public static bool operator ==(WeaponInitData left, WeaponInitData right) => left.Equals(right);
        public static bool operator !=(WeaponInitData left, WeaponInitData right) => !left.Equals(right);
      }

      /// <summary>
      /// Scales the selected weapon's scalers from 0 to 1 and fires its onActivate, and scales
      /// every other weapon down from 1 to 0 and fires onDeactivate. All tweens run at the same
      /// time.
      /// </summary>
      void changeWeaponsSelected(
        WeaponInitData[] wDatas, WeaponUpgradeBinding selected, Duration scaleDuration
      ) {
        foreach (var wData in wDatas) {
          var binding = wData.weaponBinding;
          var activate = binding == selected;
          if (activate) {
            foreach (var scalee in binding.scalers) {
              tweenScale(scalee, Vector3.zero, Vector3.one, linear, scaleDuration.seconds)
                .managed().play(true);
            }
            binding.onActivate.invoke();
          } else {
            foreach (var scalee in binding.scalers) {
              tweenScale(scalee, Vector3.one, Vector3.zero, linear, scaleDuration.seconds)
                .managed().play(true);
            }
            binding.onDeactivate.invoke();
          }
        }
      }
    }
    
    public class InitHero : Init {
      private readonly SolvoNorPlayUI backing;
      private readonly SolvoNorHeroCar car;
      private readonly Action onDeath;
      /// <summary>
      /// Uses its own key, separate from the controls tutorial, so the two tutorials are tracked
      /// independently.
      /// </summary>
      private readonly PrefVal<bool> tutorialCompleted = PrefVal.player.boolean("runner-tutorial-completed", false);

      public InitHero(
        SolvoNorPlayUI backing, StandardPlayUIParameters parameters, SolvoNorHeroCar car, 
        Action onDeath
      ) : base(backing, parameters) {
        this.backing = backing;
        this.car = car;
        this.onDeath = onDeath;
        foreach (var go in backing.heroSpecificUI) go.SetActive(true);
        foreach (var go in backing.carSpecificUI) go.SetActive(false);
        backing.weaponPanel.gameObject.SetActive(false);
        backing._runnerTutorial.SetActive(false);

        // Jump reacts to press-down for responsiveness, while the tutorial below is dismissed on a
        // full click.
        var jumpButton = new PlayUIButton(backing, new[] {backing.jumpClick.gameObject}, new[] {playerActions.x});
        jumpButton.onDown.subscribe(tracker, _ => car.jump());
        // Hero mode has no use for the standard car controls or health binding, so all of them are
        // disabled.
        overrideControlsState(
          ButtonState.Disabled, ButtonState.Disabled, ButtonState.Disabled, 
          StandardPlayUIBase.HealthBindingState.Disabled
        );
        // On the first run the car is held in place with the hint shown. Only the first click
        // releases it, hides the hint and saves completion.
        if (!tutorialCompleted.value) {
          car.stayInPlace.value = true;
          backing._runnerTutorial.SetActive(true);
          jumpButton.onClick.subscribeForOneEvent(tracker, 
            _ => {
              car.stayInPlace.value = false;
              backing._runnerTutorial.SetActive(false);
              tutorialCompleted.value = true;
            });
        }
      }

      /// <summary>
      /// Starts the car's death at once and calls onDeath only after deathDelay, leaving time for
      /// the death to play out.
      /// </summary>
      public void initiateDeath() {
        car.initiateDeath();
        ASync.WithDelay(backing.deathDelay, onDeath);
      }
    }
  }
}
