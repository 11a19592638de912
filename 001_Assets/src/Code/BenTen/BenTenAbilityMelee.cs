/*
 * Gives a hero a melee hit that damages enemies touching a trigger collider. The trigger is
 * switched off in Start, and attack runs the base attack before tryPlaySound. Init connects the
 * trigger to the game: each time a collider tagged Targetable enters it, any BenTenEnemy found in
 * that collider's children takes the serialized damage with the given multiplier, hero type and
 * Melee attack type, and onEnemyMeleeHit is called. Disposing Init ends that subscription.
 * PlayerMovementData and its option wrapper only hold serialized movement settings with read-only
 * accessors.
 */
using System;
using Assets.Code.Cars;
using Assets.Code.Configuration;
using Assets.Code.Cars.Projectiles;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.BenTen {
	public class BenTenAbilityMelee : BasicAttack, IMB_Start {
		[SerializeField, NotNull] private Collider2D _hitTrigger;
		[SerializeField] private uint _damage;

		/// <summary>
		/// A disabled Collider2D reports no trigger contacts, so hits can land only after other
		/// code enables _hitTrigger.
		/// </summary>
		public void Start() => _hitTrigger.enabled = false;

		public override void attack(BaseCar car, EnableMovementControls enableMovementControlsFn, Option<IDash> dashOpt) {
			// The base attack runs first, and the sound is tried only after it returns.
			base.attack(car, enableMovementControlsFn, dashOpt);
			tryPlaySound();
		}

		[Serializable]
		public struct PlayerMovementData {
			[SerializeField, NotNull] private UnityOptionFloat _xSpeed;
			[SerializeField, NotNull] private UnityOptionFloat _ySpeed;
			[SerializeField] private Duration _delay;
			[SerializeField] private Duration _duration;

			public UnityOptionFloat xSpeed { get { return _xSpeed; } }
			public UnityOptionFloat ySpeed { get { return _ySpeed; } }
			public Duration delay { get { return _delay; } }
			public Duration duration { get { return _duration; } }
		}

		[Serializable, PublicAPI]
		public class UnityOptionPlayerMovementData : UnityOption<PlayerMovementData> {}

		public class Init : IDisposable {
			/// <summary>
			/// Owns the triggerEnter subscription made in the constructor, so the hit handler lasts
			/// exactly as long as this Init.
			/// </summary>
			readonly DisposableTracker dt = new DisposableTracker();

			public Init(BenTenAbilityMelee backing, BenTenPlayUI.HeroType heroType, Action onEnemyMeleeHit, HeroDamageMultiplier damageMultiplier) {
				// Each Init built on the same backing adds its own handler, so two live Inits
				// would deal the damage twice per contact.
				backing._hitTrigger.gameObject
				                   .EnsureComponent<TriggerEnter2D>()
				                   .triggerEnter
				                   .subscribe(dt, c => {
					                   // The lookup returns an Option, so the loop body runs at
					                   // most once per entering collider, and onEnemyMeleeHit
					                   // fires only when an enemy was actually hit.
					                   if (c.CompareTag(unity_setting_handles.Tags.Targetable))
						                   foreach (var e in c.GetComponentInChildrenOption<BenTenEnemy>()) {
							                   e.hit(backing._damage, damageMultiplier, heroType, BenTenEnemy.AttackType.Melee);
							                   onEnemyMeleeHit();
						                   }
				                   });
			}

			public void Dispose() => dt.Dispose();
		}
	}
}
