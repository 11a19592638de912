/*
 * Fires a list of attacks in a loop behind the cooldown gate of CooldownModule. Each press moves
 * through the list, and each attack is tried with its own percent chance. The fire button is
 * active only while actions are allowed and no attack is running. Each attack runs as a coroutine
 * that flags currentlyAttacking for that attack's cooldown. Projectile attacks aim at whatever
 * TargetSeeker finds.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using Range = com.beltelor.LORVARELLib.Data.Range;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Code.Screens.PlayUI.BenTen;
using InControl;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = System.Random;
namespace Assets.Code.Screens.PlayUI.Modules {
    using Assets.Code.Cars.Projectiles;
    using Assets.Code.Cars;
    using Assets.Code.BenTen;
    using Assets.Code.Screens.PlayUI;

    public class LoopingAttacksModule : CooldownModule {
        public interface IAttackData {
            AttackBaseBinding attackBase { get; }
            uint percentToInvoke { get; }
        }

        [Serializable]
        public abstract class AttackData<Attack> : IAttackData where Attack : AttackBaseBinding {
            [SerializeField, NotNull] Attack _attack;
            public AttackBaseBinding attackBase => _attack;
            /// <summary>
            /// Chance out of 100 that this attack is chosen when its turn comes; the default of 100
            /// picks it on every roll.
            /// </summary>
            [SerializeField, Range(1, 100)] uint _percentToInvoke = 100;
            public uint percentToInvoke => _percentToInvoke;
            public Attack attack => _attack;
        }

        [Serializable]
        public class MeleeAttackData : AttackData<BenTenAbilityMelee> { }

        [Serializable]
        public class BaseAttackData : AttackData<AttackBaseBinding> { }

        /// <summary>
        /// A roll drawn from here that is below percentToInvoke accepts the attack, so a value of
        /// 100 beats any roll from 0 to 99.
        /// </summary>
        private static readonly Range percentRange = new Range(0, 99);
    
        public class Init<T> : CooldownModule.Init where T : Assets.Code.Transformers.Target {
            private readonly NonEmpty<ImmutableArray<IAttackData>> attackBindings;
            private readonly IRxRef<bool> currentlyAttacking;
            private Rng rng = Rng.now;
            private readonly BaseCar car;
            private readonly PlayScreen.EnableMovementControls enableMovementControlsFn;
            private readonly TargetSeeker<T> seeker;
            private readonly Option<IDash> dashOpt;
            private int currentAttackIdx = 0;
            private float currentAttackCooldown;

            /// <summary>
            /// Builds attackEnabled as actionsActive AND NOT currentlyAttacking, which disables the
            /// fire button and the seeker while an attack runs.
            /// </summary>
            public Init(LoopingAttacksModule backing, NonEmpty<ImmutableArray<IAttackData>> attackBindings, 
                        IRxVal<bool> actionsActive, IRxRef<bool> currentlyAttacking, Image targetImage, 
                        Camera mainCamera, Transform nonSeekingDirection, Rigidbody2D colliderTargetArea, BaseCar car, 
                        PlayScreen.EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt, PlayerAction controllerAction) : this(backing, 
              attackBindings, currentlyAttacking, targetImage, mainCamera, nonSeekingDirection, colliderTargetArea, car, actionsActive.zip(
              currentlyAttacking.map(_ => !_),
              F.and2
            ), enableMovementControlsFn, dashOpt, controllerAction) { }

            /// <summary>
            /// The combined attackEnabled flag gates both the base fire button and the seeker.
            /// </summary>
            private Init(LoopingAttacksModule backing, NonEmpty<ImmutableArray<IAttackData>> attackBindings, 
                         IRxRef<bool> currentlyAttacking, Image targetImage, Camera mainCamera, 
                         Transform nonSeekingDirection, Rigidbody2D colliderTargetArea, BaseCar car, IRxVal<bool> attackEnabled,
                          PlayScreen.EnableMovementControls enableMovementControlsFn, 
                         Option<IDash> dashOpt, PlayerAction controllerAction) : base(backing, attackEnabled, controllerAction) {
                this.attackBindings = attackBindings;
                this.currentlyAttacking = currentlyAttacking;
                this.car = car;
                this.enableMovementControlsFn = enableMovementControlsFn;
                this.dashOpt = dashOpt;
                seeker = new TargetSeeker<T>(car, targetImage, mainCamera, attackEnabled, nonSeekingDirection, colliderTargetArea);
                dt.track(seeker);
                // Seeds getCooldown with the first attack's cooldown, because the base seeds its
                // cooldown from getCooldown on its first frame.
                currentAttackCooldown = attackBindings.head().attackBase.attackCooldown;
            }

            /// <summary>
            /// The base runs first, so firing uses the target found on the previous frame.
            /// </summary>
            protected override void onUpdate() {
                base.onUpdate();
                seeker.update();
            }
        
            /// <summary>
            /// Starting at currentAttackIdx, each attack gets one roll, and the index moves on
            /// after each failure. For example, with chances 50, 100, 100 and index 0, a roll of 70
            /// skips attack 0 and attack 1 always passes. Attack 1 runs, and the index ends at 2.
            /// </summary>
            protected override void fire() {
                var attacksLength = attackBindings.a.Length;
                var didAttack = false;
                for (var i = 0; i < attacksLength; i++)
                    if (!currentlyAttacking.value && currentAttackIdx < attacksLength) {
                        var attackData = attackBindings.a[currentAttackIdx];
                        if (rng.nextIntInRange(percentRange, ref rng) < attackData.percentToInvoke) {
                            invokeAttack(attackData);
                            didAttack = true;
                            break;
                        }

                        increaseAttackIdx(attacksLength);
                    }

                // If every roll failed, the loop has wrapped back to the starting index, and that
                // attack runs anyway.
                if (!didAttack) {
                    if (currentAttackIdx < attacksLength) {
                        var attackData = attackBindings.a[currentAttackIdx];
                        invokeAttack(attackData);
                    }
                }

                // Also advances past the attack just invoked, so the next press starts at the
                // following attack.
                increaseAttackIdx(attacksLength);
            }

            private void invokeAttack(IAttackData attackData) => 
                ASync.StartCoroutine(attackInnerCor(attackData.attackBase));

            private IEnumerator attackInnerCor(AttackBaseBinding attack) {
                // The left side of the subtype is a basic attack run on the car. The right side is
                // a projectile fired at the seeker's target.
                Either<BasicAttack, CarSeekingProjectileBinding> subType = attack.asSubType();
                if (subType.leftValueOut(out BasicAttack basicAttack)) {
                    basicAttack.attack(car, enableMovementControlsFn, dashOpt);
                } else {
                    var projectile = subType.__unsafeGetRight;
                    var targetEither = seeker.getTarget();
                    // The target's Left value is upcast from T to Target to match the projectile's
                    // signature.
                    projectile.fire(targetEither.mapLeft(_ => _.upcast<T, Assets.Code.Transformers.Target>()), enableMovementControlsFn, dashOpt);
                }
                
                // getCooldown returns this value, so the cooldown refilled after fire uses the
                // invoked attack's cooldown.
                currentAttackCooldown = attack.attackCooldown;

                // While this is true, attackEnabled is false, so the fire button and the seeker
                // stay off for the whole cooldown.
                currentlyAttacking.value = true;
                yield return new WaitForSeconds(currentAttackCooldown);
                currentlyAttacking.value = false;
            }

            private void increaseAttackIdx(int length) {
                // Wraps around; for a length of 3, index 2 goes back to 0. The guard avoids a
                // modulo by zero.
                if (length > 0) currentAttackIdx = (currentAttackIdx + 1) % length;
            }

            protected override float getCooldown() => currentAttackCooldown;
        }
    }
}
