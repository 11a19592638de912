/*
 * Links the Ben character's scene objects to a hero car that is created at runtime. BenTenBinding
 * holds the serialized references, and Init does the wiring. The constructor spawns an inactive
 * car at the given car's spot and moves the binding under the car's body. After that, enable and
 * disable show or hide both. enableBen swaps the visible figure to the walking Ben animation, and
 * setHero swaps it to a newly cloned hero. currentHero exposes the active hero for reading, and
 * setHero is the only place in this class that changes it.
 */
using System;
using Assets.Code.Cars;
using Assets.Code.BenTen.attacks.xlr;
using Assets.Code.Configuration;
using Assets.Code.Screens.PlayScreen.Init.LevelInit;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using AdvancedInspector;
using JetBrains.Annotations;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.BenTen {
    public class BenTenBinding : MonoBehaviour {
		[SerializeField, NotNull] private Transform _nonSeekingDirection;
		public SkeletonAnimation benAnimation { get { return _benAnimation; } }
		public Transform nonSeekingDirection { get { return _nonSeekingDirection; } }

		[SerializeField, NotNull] private Rigidbody2D _colliderTargetArea;

		public Rigidbody2D colliderTargetArea { get { return _colliderTargetArea; } }

		[SerializeField, NotNull] private BenTenHeroCar _carPrefab;

		[SerializeField, NotNull] private SkeletonAnimation _benAnimation;

		[SerializeField, NotNull, SpineAnimation(dataField: "_benAnimation"), com.beltelor.LORVARELLib.validations.NonEmpty]
		private string _benWalkAnimation;

		[SerializeField] private Duration
			_chooseHeroScreenPopDelay,
			_onHeroChosenDelay;
		public Duration chooseHeroScreenPopDelay { get { return _chooseHeroScreenPopDelay; } }
		public Duration onHeroChosenDelay { get { return _onHeroChosenDelay; } }

		[SerializeField, NotNull, CreateDerived] private CodeEvent[]
			_onHeroWalked,
			_onHeroChosen;

		public CodeEvent[] onHeroWalked { get { return _onHeroWalked; } }
		public CodeEvent[] onHeroChosen { get { return _onHeroChosen; } }

		[SerializeField, NotNull] private Transform _heroParent;

		public class Init {
			public readonly BenTenBinding backing;
			public readonly BenTenHeroCar heroCar;

			public IRxVal<Option<BenTenHero.Init>> currentHero { get { return _currentHero; } }
			/// <summary>
			/// Starts as none, so enableBen and setHero skip their hero handling until the first
			/// hero is chosen.
			/// </summary>
			readonly IRxRef<Option<BenTenHero.Init>> _currentHero = RxRef.a<Option<BenTenHero.Init>>(F.none_);
			readonly Action onEnemyMeleeHit;
			readonly IRxVal<bool> currentlyAttacking;
			private readonly HealthManager healthManager;

			public Init(BenTenBinding backing, Transform car, Action onEnemyMeleeHit, IRxVal<bool> currentlyAttacking, HealthManager healthManager) {
				this.backing = backing;
				this.onEnemyMeleeHit = onEnemyMeleeHit;
				this.currentlyAttacking = currentlyAttacking;
				this.healthManager = healthManager;
				// The clone becomes a sibling of the given car, and it takes that car's world
				// position.
				heroCar = Instantiate(backing._carPrefab, car.parent);
				heroCar.transform.position = car.position;
				// Kept inactive until enable is called.
				heroCar.gameObject.SetActive(false);
				// From here on the binding, and the heroes under _heroParent, travel with the car
				// body at its origin.
				backing.transform.SetParent(heroCar.body.transform);
				backing.transform.localPosition = Vector3.zero;
				heroCar.init(true, currentlyAttacking);
			}

			/// <summary>
			/// Moves the body rather than the car root, and the parented binding follows it.
			/// </summary>
			public void setPosition(Vector2 carBodyPosition) => heroCar.body.transform.position = carBodyPosition;

			public void enable() {
				heroCar.gameObject.SetActive(true);
				backing.gameObject.SetActive(true);
			}

			public void disable() {
				heroCar.gameObject.SetActive(false);
				backing.gameObject.SetActive(false);
				// enable does not undo this step, so Ben's animation reappears only through
				// enableBen.
				backing._benAnimation.gameObject.SetActive(false);
			}

			public void enableBen() {
				backing._benAnimation.gameObject.SetActive(true);
				backing._benAnimation.AnimationName = backing._benWalkAnimation;
				// The current hero is hidden but kept, unlike in setHero, which destroys it.
				foreach (var hero in _currentHero.value)
					hero.backing.gameObject.SetActive(false);
			}

			public BenTenHero.Init setHero(BenTenHeroPrefab selectedHero, HeroDamageMultiplier damageMultiplier) {
				// The old hero's Init is disposed before its object is destroyed, so its resources
				// are released before the object goes away. On the first call the Option is empty
				// and nothing happens.
				foreach(var hero in _currentHero.value) {
					hero.Dispose();
					UnityEngine.Object.Destroy(hero.backing.gameObject);
				}
				backing._benAnimation.gameObject.SetActive(false);
				var init = new BenTenHero.Init(selectedHero.prefab.clone(parent: backing._heroParent),
				                                onEnemyMeleeHit, currentlyAttacking, healthManager, damageMultiplier);
				// The stored value always points to the newly built hero, never to the disposed
				// one.
				_currentHero.value = init.some();
				return init;
			}
		}

	}
}
