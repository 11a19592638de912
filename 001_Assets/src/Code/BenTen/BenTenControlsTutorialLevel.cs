/*
 * Runs a scripted controls tutorial as a chain of futures, where each stage starts listening only
 * after the previous stage has completed. The stages are hero selection, reaching the melee enemy,
 * killing it, taking damage, backing off, killing the ranged enemy, reaching the last enemy and
 * pressing the ultimate. Each completed stage writes the next State into one shared reactive
 * value. The five control flags and completed are all mapped from that value, so only the controls
 * the current stage needs are switched on. Every state after NotStarted is reported to analytics,
 * and disposing Init releases the analytics subscription and all stage callbacks through one
 * tracker.
 */
using System;
using Assets.Code.Init;
using Assets.Code.Screens.PlayScreen.Init.LevelInit;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.BenTen {
  using com.beltelor.LORVARELLib.Reactive;
/// <summary>
/// Scene-configured inputs for the tutorial (three triggers, two enemies and two tuning values),
/// read by Init when it builds the stage chain.
/// </summary>
public class BenTenControlsTutorialLevel : Level {
  [SerializeField, NotNull]
  Assets.Code.Utils.TriggerEnter2D _triggerReachedMeleeEnemy;

  [SerializeField, NotNull]
  Assets.Code.Utils.TriggerEnter2D _triggerBackedOff;

  [SerializeField, NotNull]
  Assets.Code.Utils.TriggerEnter2D _triggerReachedBoss;

  [SerializeField, NotNull]
  BenTenEnemy meleeEnemy;

  [SerializeField, NotNull]
  BenTenEnemy rangedEnemy;

  [SerializeField, NotNull]
  GameObject destroyOnInactiveTutorial;
  public void destroy() => Destroy(destroyOnInactiveTutorial);
  /// <summary>
  /// Applied as an invincibility cooldown in seconds once the damage stage completes.
  /// </summary>
  [SerializeField] Duration invincibilityAfterDamaged = Duration.fromSeconds(20);
  /// <summary>
  /// Unsigned, so it cannot be negative; it sets how many health drops the damage stage waits for.
  /// </summary>
  [SerializeField] uint timesToGetDamaged = 3;

  public class Init : IDisposable {
    public void Dispose() { tracker.Dispose(); }
    readonly DisposableTracker tracker = new DisposableTracker();
    /// <summary>
    /// Single source of truth for tutorial progress; every public flag below is derived from it.
    /// </summary>
    readonly IRxRef<State> _state= RxRef.a(State.NotStarted);
    public readonly IRxVal<bool> forwardEnabled,
    backEnabled, meleeEnabled, rangedEnabled, ultimateEnabled, completed;

    public Init(
      BenTenControlsTutorialLevel backing, HealthManager healthManager,
      Subject<Unit> heroSelected, IObservable<Unit> ultimatePressed, LORVARELAnalytics analytics
    ) {
      // Stays false until the state first becomes Complete, then holds true.
      completed = _state.filter(a => a == State.Complete).toRxVal(false, _ => true);
      _state.filter(a => a != State.NotStarted)
        .subscribe(tracker, state => {
          // The enum's byte value becomes the event prefix, so EncounteredMeleeEnemy reports
          // "3_EncounteredMeleeEnemy" and Complete reports "9_DestroyedUltimatePracticeEnemy".
          var stateNumber = (int) state;
          var eventName = state == State.Complete ? "DestroyedUltimatePracticeEnemy" : state.ToString();
          analytics.report(new AE_Eltanix_FTUE($"{stateNumber}_{eventName}"));
        });
      // Moving forward is allowed only while walking between encounters, not while a lesson is
      // waiting for its action.
      forwardEnabled = _state.map(state => {
        switch (state) {
          case State.GoTowardsMeleeEnemy:
          case State.DestroyedMeleeEnemy:
          case State.DestroyedRangedEnemy: return true;
        }
        return false;
      });
      // Each of these flags is true in exactly one state, so at most one of back, melee, ranged
      // and ultimate is enabled at a time.
      backEnabled = _state.map(state => state == State.GotDamagedByFire);
      meleeEnabled = _state.map(state => state == State.EncounteredMeleeEnemy);
      rangedEnabled = _state.map(state => state == State.BackedOffFromDamage);
      ultimateEnabled = _state.map(state => state == State.EncounteredUltimatePracticeEnemy);

      // progress
      var heroSelectedFuture = heroSelected.toFuture();
      tracker.track(heroSelectedFuture.onCompleteCancellable(_ => {
        _state.value = State.GoTowardsMeleeEnemy;
      }));
      // Only colliders on the Wheel or Body layers count, and the trigger is watched only after
      // hero selection, so earlier entries are ignored.
      var reachedMelee = heroSelectedFuture.flatMap(_ =>
        backing._triggerReachedMeleeEnemy.triggerEnter
        .filter(collider2D =>
          collider2D.gameObject.layer == (int) unity_setting_handles.Layers.Wheel ||
          collider2D.gameObject.layer == (int) unity_setting_handles.Layers.Body
        ).toFuture()
      );
      tracker.track(reachedMelee.onCompleteCancellable(_ => {
        _state.value = State.EncounteredMeleeEnemy;
      }));
      var destroyedMelee = reachedMelee.flatMap(_ => backing.meleeEnemy.dead);
      tracker.track(destroyedMelee.onCompleteCancellable(_ => {
        _state.value = State.DestroyedMeleeEnemy;
      }));
      // Starts counting only after the melee enemy dies. It completes after timesToGetDamaged
      // health drops (3 by default).
      var damagedByFire = destroyedMelee.flatMap(_ =>
        healthManager.currentHealth.changes((hpPrev, hpCurr) => hpPrev > hpCurr).toFuture(backing.timesToGetDamaged)
      );
      tracker.track(damagedByFire.onCompleteCancellable(_ => {
        // Invincibility is granted before the state advances, so the player is covered while
        // backing away from the fire.
        healthManager.setInvincibilityCooldown(backing.invincibilityAfterDamaged.seconds);
        _state.value = State.GotDamagedByFire;
      }));
      var backedOff = damagedByFire.flatMap(_ =>
        backing._triggerBackedOff.triggerEnter
        .filter(collider2D =>
          collider2D.gameObject.layer == (int) unity_setting_handles.Layers.Wheel ||
          collider2D.gameObject.layer == (int) unity_setting_handles.Layers.Body
        ).toFuture()
      );
      tracker.track(backedOff.onCompleteCancellable(_ => {
        _state.value = State.BackedOffFromDamage;
      }));
      var destroyedRanged = backedOff.flatMap(_ => backing.rangedEnemy.dead);
      tracker.track(destroyedRanged.onCompleteCancellable(_ => {
        _state.value = State.DestroyedRangedEnemy;
      }));
      var reachedUltimate = destroyedRanged.flatMap(_ =>
        backing._triggerReachedBoss.triggerEnter
        .filter(collider2D =>
          collider2D.gameObject.layer == (int) unity_setting_handles.Layers.Wheel ||
          collider2D.gameObject.layer == (int) unity_setting_handles.Layers.Body
        ).toFuture()
      );
      tracker.track(reachedUltimate.onCompleteCancellable(_ => {
        _state.value = State.EncounteredUltimatePracticeEnemy;
      }));
      // Ultimate presses before the last enemy is reached do not complete the tutorial, because
      // listening starts only after that stage.
      var ultimatePressedFuture = reachedUltimate.flatMap(_ => ultimatePressed.toFuture());
      tracker.track(ultimatePressedFuture.onCompleteCancellable(_ => {
        _state.value = State.Complete;
      }));
    }
  }

  /// <summary>
  /// Value 1 is unused, and these values become analytics prefixes, so renumbering changes the
  /// reported event names.
  /// </summary>
  enum State : byte { NotStarted = 0, GoTowardsMeleeEnemy = 2, EncounteredMeleeEnemy = 3, DestroyedMeleeEnemy = 4, GotDamagedByFire = 5, BackedOffFromDamage = 6, DestroyedRangedEnemy = 7, EncounteredUltimatePracticeEnemy = 8, Complete = 9 }
}}
