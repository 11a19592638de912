/*
 * Holds a hero's serialized attacks, animations and hit, death and revive events, and turns health
 * changes into those events. `Init` wires a live hero: it creates one melee ability per melee
 * attack, subscribes to health changes and keeps every subscription in one tracker. Disposing
 * `Init` releases the melee abilities, the subscription and the coroutine handle it captured. Each
 * health change picks revive, death or a weak or strong hit, and a hit sets the health manager's
 * invincibility cooldown.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using AdvancedInspector;
using Assets.Code.Cars.Projectiles;
using Assets.Code.CarVisuals;
using Assets.Code.Screens.PlayScreen.Init.LevelInit;
using Assets.Code.Screens.PlayUI.BenTenPlayUI;
using static Assets.Code.Screens.PlayUI.Modules.LoopingAttacksModule;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using static com.beltelor.LORVARELLib.Functional.F;
using static com.beltelor.LORVARELLib.Extensions.ArrayExts;
using static com.beltelor.LORVARELLib.Extensions.IEnumerableExts;
using static com.beltelor.LORVARELLib.Extensions.AnyExts;
using static Assets.modules.code_events.Events.CodeEvent;
using static Assets.modules.code_events.Events.CodeEventExts;

namespace Assets.Code.BenTen {
  public partial class BenTenHero : MonoBehaviour {
    private const string HP_MAN_GROUP = "HealthPointManagement";

    [SerializeField] [NotNull] [NonEmpty]
    private MeleeAttackData[] _meleeAttacks;
    [SerializeField] [NotNull] [NonEmpty]
    private BaseAttackData[] _rangedAttacks;
    [SerializeField] [NotNull]
    private BenTenAbilityUltimate _ultimateAttack;
    [SerializeField] [NotNull]
    private MultipleCarAnimations _runningAnimations;
    [SerializeField]
    private HeroType _heroType;

    /// <summary>
    /// Damage of exactly one point uses `_weakHit`; larger drops use `_strongHit`.
    /// </summary>
    [SerializeField, Group(HP_MAN_GROUP)] private OnHitCooldownEvents _weakHit;
    [SerializeField, Group(HP_MAN_GROUP)] private OnHitCooldownEvents _strongHit;

    [SerializeField, Group(HP_MAN_GROUP), NotNull, CreateDerived]
    private CodeEvent[] _onDeath = empty;
    [SerializeField, Group(HP_MAN_GROUP), NotNull, CreateDerived]
    private CodeEvent[] _onRevive = empty;

    /// <summary>
    /// The conversion to `NonEmpty` depends on the serialized array having at least one entry,
    /// which the `[NonEmpty]` check on the field is there to keep.
    /// </summary>
    public NonEmpty<ImmutableArray<IAttackData>> meleeAttacks =>
      _meleeAttacks.upcast<MeleeAttackData, IAttackData>().ToImmutableArray().toNonEmpty().__unsafeGetValue;
    public NonEmpty<ImmutableArray<IAttackData>> rangedAttacks =>
      _rangedAttacks.upcast<BaseAttackData, IAttackData>().ToImmutableArray().toNonEmpty().__unsafeGetValue;

    /// <summary>
    /// Ranged attacks come first, then melee, each taken from the `attack` field of its data.
    /// </summary>
    public IEnumerable<AttackBaseBinding> allAttacks =>
      _rangedAttacks.map(a => a.attack).Concat3(_meleeAttacks.map(a => a.attack));

    public partial class Init : IDisposable {
      public readonly BenTenHero backing;
      readonly DisposableTracker dt = new DisposableTracker();

      public Init(
        BenTenHero backing, Action onEnemyMeleeHit, IRxVal<bool> currentlyAttacking, HealthManager healthManager,
        Configuration.HeroDamageMultiplier damageMultiplier
      ) {
        this.backing = backing;

        // Each melee entry gets its own ability wrapper, sharing the hero type, hit callback and
        // damage multiplier; tracking it ties its lifetime to this `Init`.
        foreach (var attack in backing._meleeAttacks) {
          dt.track(new BenTenAbilityMelee.Init(attack.attack, backing._heroType, onEnemyMeleeHit, damageMultiplier));
        }

        // Reads the field now, so it is the handle held at construction that this `Init` disposes.
        dt.track(backing.coroutine);
        healthManager.currentHealth.changes().subscribe(dt, tpl => {
          var (previousHP, hp) = tpl;
          // The health change as a whole number, negative for damage; for 5 to 3 it is -2.
          var diff = (int) (hp - previousHP);
          // Revive fires when health climbs from zero or below to any non-zero value, and can fire
          // together with a hit in the same change.
          if (previousHP <= 0 && hp != 0) {
            backing._onRevive.invoke();
          }

          // Death takes precedence over hit handling, so no hit events fire on the change that
          // reaches zero.
          if (hp == 0) backing._onDeath.invoke();
          else if (healthManager.isVulnerable() && diff < 0) {
            // A diff of -1 chooses the weak hit; -2 or lower chooses the strong one.
            var cooldownEvents = diff >= -1 ? backing._weakHit : backing._strongHit;
            // The cooldown is set even when the hit events below are skipped.
            healthManager.setInvincibilityCooldown(cooldownEvents.cooldown);

            // Hit reactions are not played while the hero is attacking or while the ultimate has
            // disabled movement.
            if (!currentlyAttacking.value && !backing.ultimateAttack.movementDisabledByAttack) {
              cooldownEvents.onHit.invoke();
              invokeAfterCooldown(cooldownEvents.cooldown, cooldownEvents.onCooldownEnd);
            }
          }
        });
      }

      public void Dispose() => dt.Dispose();
    }

    [Serializable]
    public class OnHitCooldownEvents {
      [SerializeField] float _cooldown;
      public float cooldown => _cooldown;

      [SerializeField, NotNull, CreateDerived] CodeEvent[] _onHit = empty;
      public CodeEvent[] onHit => _onHit;

      [SerializeField, NotNull, CreateDerived] CodeEvent[] _onCooldownEnd = empty;
      public CodeEvent[] onCooldownEnd => _onCooldownEnd;
    }

    public BenTenAbilityUltimate ultimateAttack => _ultimateAttack;
    public MultipleCarAnimations runningAnimations => _runningAnimations;
    public HeroType heroType => _heroType;

    public OnHitCooldownEvents weakHit => _weakHit;
    public OnHitCooldownEvents strongHit => _strongHit;
    public CodeEvent[] onDeath => _onDeath;
    public CodeEvent[] onRevive => _onRevive;

    /// <summary>
    /// Starts as an empty disposable, so `stopCoroutines` can be called before any coroutine has
    /// been assigned.
    /// </summary>
    IDisposable coroutine = emptyDisposable;

    [UsedImplicitly]
    public void stopCoroutines() => coroutine.Dispose();
  }

  [Serializable]
  public class BenTenHeroPrefab : TagPrefab<BenTenHero> { }
}
