/*
 * Runs a two-enemy controls tutorial as a chain of futures. Each stage is built with flatMap on
 * the one before it, so the steps happen in a fixed order: reach the trigger, kill the enemy,
 * switch weapon, first for the first enemy and then for the second. When a stage completes it
 * writes the next State into _state, and the three public flags are all derived from that one
 * value. Disposing Init cancels every completion callback that is still pending.
 */
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.SolvoNor {
  public class SolvoNorControlsTutorialLevel : Level {
    [SerializeField] [NotNull] private Utils.TriggerEnter2D _reachedFirstEnemy;
    [SerializeField] [NotNull] private Utils.TriggerEnter2D _reachedSecondEnemy;
    [SerializeField] [NotNull] private SolvoNorEnemy _firstEnemy;
    [SerializeField] [NotNull] private SolvoNorEnemy _secondEnemy;
    [SerializeField] [NotNull] private GameObject destroyOnInactiveTutorial;
    
    /// <summary>
    /// Destroys only the object set in destroyOnInactiveTutorial; the level component itself stays.
    /// </summary>
    public void destroy() => Destroy(destroyOnInactiveTutorial);
    
    /// <summary>
    /// Values start at 1 and are listed in the order Init moves _state through them, since each
    /// stage only completes after the previous one.
    /// </summary>
    enum State : byte {
      NotStarted = 1, ReachedFirstEnemy, FirstEnemyKilled, WeaponSwitched, ReachedSecondEnemy, SecondEnemyKilled, 
      Complete
    }

    public class Init : IDisposable {
      public readonly IRxVal<bool> weaponSwitchEnabled;
      public readonly IRxVal<bool> goEnabled;
      public readonly IRxVal<bool> completed;

      private readonly DisposableTracker tracker = new DisposableTracker();
      public void Dispose() => tracker.Dispose();
      /// <summary>
      /// Starts at NotStarted, so goEnabled is true and the other two flags are false before any
      /// trigger fires.
      /// </summary>
      private readonly IRxRef<State> _state = RxRef.a(State.NotStarted);

      public Init(SolvoNorControlsTutorialLevel backing, IRxVal<bool> isFirstWeapon) {
        // Weapon switching is offered only in the two states that wait for isFirstWeapon to
        // change, right after each enemy dies.
        weaponSwitchEnabled = _state.map(state => state == State.FirstEnemyKilled || state == State.SecondEnemyKilled);
        goEnabled = _state.map(state => state == State.NotStarted || state == State.WeaponSwitched);
        // Stays false until the state first reaches Complete, then maps to true; nothing in Init
        // moves the state back afterwards.
        completed = _state.filter(state => state == State.Complete).toRxVal(false, _ => true);
        // Only a collider on the Wheel or Body layer counts, and toFuture completes on the first
        // such entry.
        var beginTutorial = backing._reachedFirstEnemy.triggerEnter.filter(
          x => x.gameObject.layer == (int) unity_setting_handles.Layers.Wheel 
          || x.gameObject.layer == (int) unity_setting_handles.Layers.Body
        ).toFuture();

        tracker.track(beginTutorial.onCompleteCancellable(_ => {
          // The trigger object is switched off once it has been used.
          backing._reachedFirstEnemy.gameObject.SetActive(false);
          _state.value = State.ReachedFirstEnemy;
        }));
        
        var killedFirstEnemy = beginTutorial.flatMap(_ => backing._firstEnemy.dead);
        tracker.track(killedFirstEnemy.onCompleteCancellable(_ => _state.value = State.FirstEnemyKilled));

        // Any change of isFirstWeapon counts as the switch, and WeaponSwitched is set 0.5 seconds
        // later, so goEnabled turns on only after that delay.
        var firstWeaponSwitched = killedFirstEnemy
          .flatMap(_ => isFirstWeapon.changes().discardValue().toFuture())
          .flatMap(_ => Future.delay(Duration.fromSeconds(0.5f), F.unit));
        tracker.track(firstWeaponSwitched.onCompleteCancellable(_ => _state.value = State.WeaponSwitched));

        var reachedSecondEnemy = firstWeaponSwitched
          .flatMap(_ => backing._reachedSecondEnemy.triggerEnter.filter(
            x => x.gameObject.layer == (int) unity_setting_handles.Layers.Wheel 
            || x.gameObject.layer == (int) unity_setting_handles.Layers.Body
          ).toFuture());
        tracker.track(reachedSecondEnemy.onCompleteCancellable(_ => {
          backing._reachedSecondEnemy.gameObject.SetActive(false);
          _state.value = State.ReachedSecondEnemy;
        }));

        var killedSecondEnemy = reachedSecondEnemy.flatMap(_ => backing._secondEnemy.dead);
        tracker.track(killedSecondEnemy.onCompleteCancellable(_ => _state.value = State.SecondEnemyKilled));

        // Unlike the first switch, the second one has no delay and sets Complete directly.
        var secondWeaponSwitched = killedSecondEnemy
          .flatMap(_ => isFirstWeapon.changes().discardValue().toFuture());
        tracker.track(secondWeaponSwitched.onCompleteCancellable(_ => _state.value = State.Complete));
      }
    }
  }
}
