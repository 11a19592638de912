/*
 * Runs a balloon-popping mini game: the MonoBehaviour holds inspector settings for balloon count,
 * win ratio, spawn area, prefabs and event hooks, while the nested Init screen drives play. Init's
 * constructor draws the balloon count, picks a prefab and a car for every balloon up front, works
 * out how many pops win, and starts a coroutine that spawns one balloon per interval. Each pop
 * updates the counter and progress bar and drops a self-driving car where the balloon was; the car
 * is destroyed when it touches any destruction collider. After the last spawn the coroutine picks
 * win or lose and reports analytics, and disable stops the coroutine and disposes the tracked pop
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Code.Cars;
using Assets.Code.Cars.assets;
using Assets.Code.Cars.Customizable;
using Assets.Code.Init;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using Assets.modules.screen_controller;
using Assets.modules.code_events.Events;
using Code.Screens.MiniGames;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using com.beltelor.LORVARELLib.Collection;
using System.Collections.Immutable;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components.dispose;

using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;

using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.validations;
using Object = UnityEngine.Object;
namespace Assets.Code.Screens {
    public class BalloonPoppingScreenBinding : ScreenBehaviour, IMB_OnDrawGizmosSelected {
        /// <summary>
        /// Range the balloon count is drawn from; each Init draws one value from it.
        /// </summary>
        [SerializeField] URange amountOfBalloons;
        /// <summary>
        /// Fraction of the drawn balloon count that must be popped for a win.
        /// </summary>
        [SerializeField] Percentage howManyBalloonsToPopToWin;
        
        [SerializeField, NotNull, NonEmpty] Balloon[] _balloonPrefabs;
        [SerializeField, NotNull] Text balloonsPoppedCount;
        [SerializeField, NotNull] Slider progressBar;
        [SerializeField, NotNull] Transform balloonParent;
        [SerializeField, NotNull, Help(HelpType.Info, "If a car touches any of these colliders, it gets destroyed.")] Collider2D[] carDestructionColliders;
        [SerializeField, NotNull] BaseCarWithWheels carPrefab;
        [SerializeField, Help(HelpType.Info, "Y at which balloons get spawned (transform.position.y + this)")] 
        float spawnHeight;
        [SerializeField, Help(HelpType.Info, "Width of zone from point (X=transform.position.x, Y=spawn height) in which balloons are randomly spawned")] 
        float spawnWidth;
        [SerializeField] float spawnBalloonEverySeconds;
        [SerializeField, NotNull] UIClickForwarder restartButton;

        /// <summary>
        /// Rebuilt from the serialized array on every access; `.get` needs at least one prefab,
        /// which the NonEmpty attribute on the array marks as required.
        /// </summary>
        NonEmpty<ImmutableList<Balloon>> balloonPrefabs => _balloonPrefabs.ToImmutableList().toNonEmpty().get;
        /// <summary>
        /// The spawn line is centred on this object's x and spawnWidth wide, e.g. x = 0 and width 4
        /// give x from -2 to 2 at height spawnY.
        /// </summary>
        float spawnXStart => transform.position.x - spawnWidth / 2;
        float spawnXEnd => transform.position.x + spawnWidth / 2;
        float spawnY => transform.position.y + spawnHeight;

        /// <summary>
        /// Shows the spawn line in the editor while the object is selected.
        /// </summary>
        public void OnDrawGizmosSelected() {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(new Vector3(spawnXStart, spawnY), new Vector3(spawnXEnd, spawnY));
        }
        
        /// <summary>
        /// Hooks fired when a balloon is spawned or popped and when the round ends in a win or a
        /// loss.
        /// </summary>
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onBalloonSpawned = CodeEvent.empty;
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onBalloonPopped = CodeEvent.empty;
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onWin = CodeEvent.empty;
        [SerializeField, NotNull, CreateDerived] CodeEvent[] onLose = CodeEvent.empty;
        
// *************************************************************************************************
// Stuff below the line is auto generated from `liberty generate-screen-init-code` command.
// Do not manually edit code below, as it will be replaced the next time command is run.
// *************************************************************************************************

        public sealed class Init : MiniGameWithCoinsReward {
            readonly BalloonPoppingScreenBinding backing;
            readonly CarMaterialFactory carMaterialFactory;
            
            public override Option<IScreenAssociatedScene> associatedScene { get; }
            public override bool useBackground => false;
            protected override Duration waitBeforeShowingCoins  => 2.seconds();
            protected override string minigamePrefKey => "BalloonPop";
            /// <summary>
            /// Kept so disable can stop spawning.
            /// </summary>
            readonly UnityCoroutine spawningCoroutine;
            
            public Init(
                BalloonPoppingScreenBinding backing, com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream,
                NonEmpty<ImmutableList<CarBinding>> possibleCars,
                RuntimeSceneRefWithComponent<BalloonPoppingScreenBinding> sceneRef,
                LoadingCoverBinding.Init loading,
                CarMaterialFactory carMaterialFactory, LORVARELAnalytics analytics, Option<MiniGameCoinsParams> maybeCoinsParams
            ) : base(ScreensEnum.MiniGameBalloonPopping, analytics, maybeCoinsParams) { 
                this.backing = backing;
                this.carMaterialFactory = carMaterialFactory;
                associatedScene = F.some((IScreenAssociatedScene) new ScreenAssociatedScene(sceneRef));
                // Restart is ignored while the coins view is shown; otherwise it shows loading,
                // pushes a back event, reloads the scene and pushes a new Init built on the
                // freshly loaded binding with the same dependencies, hiding loading only after
                // that switch.
                backing.restartButton.onClick.filter(_ => !coinsViewEnabled.value).subscribe(
                    backing.gameObject, _ => {
                        loading.startedLoading(false);
                        eventStream.push(ScreenEventBackClicked.default_);
                        sceneRef.load().onComplete(binding => {
                            eventStream.push(new ScreenEventChangeToScreen(new Init(
                                binding, eventStream, possibleCars,
                                sceneRef, 
                                loading, carMaterialFactory, analytics, maybeCoinsParams
                            )));
                            loading.finishedLoading();
                        });
                    });
                // One generator is threaded through the pre-picks here and then passed into the
                // coroutine for spawn positions.
                var rng = Rng.now;
                var amountOfBalloons = backing.amountOfBalloons.random;
                reportStart(new AE_BalloonPopStart(amountOfBalloons, minigamePrefKey, playSessionPref().value));
                // Every balloon's prefab and car are chosen now, and car assets are loaded
                // synchronously here, so popping a balloon only instantiates a car.
                var balloonsToSpawn = amountOfBalloons.fromImperative(_ => {
                    var prefab = backing.balloonPrefabs.random(ref rng);
                    var carBinding = possibleCars.random(ref rng);
                    var car = new BalloonCar(carBinding, carBinding.assetLoader.strict.loadSync());
                    return new BalloonToSpawn(prefab, car);
                }).ToImmutableArray();
                // Pops needed for a win, e.g. 10 balloons at 0.7 give 7.
                var balloonPopsForWin = (uint) (amountOfBalloons * backing.howManyBalloonsToPopToWin.value).toIntClamped();
                
                backing.balloonsPoppedCount.text = 0.ToString();
                spawningCoroutine = new UnityCoroutine(backing, balloonSpawning(rng, amountOfBalloons, balloonPopsForWin, balloonsToSpawn));
            }
            
            IEnumerator balloonSpawning(Rng rng, uint amountOfBalloons, uint howManyBalloonsToPop, ImmutableArray<BalloonToSpawn> balloonsToSpawn) {
                var balloonsPopped = 0;
                var balloonsRemaining = amountOfBalloons;
                // One wait object is reused for every interval.
                var spawnBalloonTime = new WaitForSeconds(backing.spawnBalloonEverySeconds);
                
                while (balloonsRemaining != 0) {
                    // Counts down through the pre-picked list, so with 10 balloons the indexes go
                    // 9, 8, … 0.
                    var index = balloonsRemaining.toIntClamped() - 1;
                    var balloonToSpawn = balloonsToSpawn[index];
                    var balloon = spawnBalloon(ref rng, balloonToSpawn.prefab);
                    backing.onBalloonSpawned.invoke();
                    
                    // The pop handler is registered with tracker, which disable disposes.
                    tracker.track(balloon.popped.onCompleteCancellable(_ => {
                        balloonsPopped++;
                        // Progress is pops over the pops needed, e.g. 3 of 7 gives about 0.43;
                        // Unity's Slider clamps values past its maximum.
                        backing.progressBar.value = balloonsPopped * 1f / howManyBalloonsToPop;
                        backing.balloonsPoppedCount.text = balloonsPopped.ToString();
                        backing.onBalloonPopped.invoke();
                        // The car appears at the balloon's position at the moment it pops.
                        createCar(balloon.transform.position, balloonToSpawn.car);
                    }));
                    
                    balloonsRemaining--;
                    yield return spawnBalloonTime;
                }
                
                
                // Decided once the last balloon has spawned and its interval has passed; pops
                // after this point do not change the outcome.
                if (balloonsPopped >= howManyBalloonsToPop) {
                    backing.onWin.invoke();
                    // Completion is pushed only on a win.
                    _miniGameCompleted.push(F.unit);
                } else {
                    backing.onLose.invoke();
                }
                
                reportCompletion(new AE_BalloonPopComplete((uint) balloonsPopped, minigamePrefKey, playSessionPref().value));

                yield return null;
            }

            /// <summary>
            /// Pairs a car binding with its loaded assets; equality and hashing use both fields.
            /// </summary>
            public readonly struct BalloonCar : IEquatable<BalloonCar> {
                public readonly CarBinding binding;
                public readonly CarAssetsSO assets;

                public BalloonCar(CarBinding binding, CarAssetsSO assets) {
                    this.binding = binding;
                    this.assets = assets;
                }

                public override string ToString() => $"{nameof(BalloonCar)}(binding: {binding}, assets: {assets})";
                public override int GetHashCode() {
                    unchecked {
                        var hashCode = 0;
                        // Combines field hashes with the multiplier 397, counting a null field as
                        // 0.
                        hashCode = (hashCode * 397) ^ (binding != null ? binding.GetHashCode() : 0);
                        hashCode = (hashCode * 397) ^ (assets != null ? assets.GetHashCode() : 0);
                        return hashCode;
                    }
                }
                public bool Equals(BalloonCar other) => binding.Equals(other.binding) && assets.Equals(other.assets);
                public override bool Equals(object obj) => obj is BalloonCar && Equals((BalloonCar) obj);

                public static bool operator ==(BalloonCar left, BalloonCar right) => left.Equals(right);
                public static bool operator !=(BalloonCar left, BalloonCar right) => !left.Equals(right);
            }

            /// <summary>
            /// One balloon's chosen prefab together with the car that appears when it pops.
            /// </summary>
            readonly struct BalloonToSpawn : IEquatable<BalloonToSpawn> {
                public readonly Balloon prefab;
                public readonly BalloonCar car;

                public BalloonToSpawn(Balloon prefab, BalloonCar car) {
                    this.prefab = prefab;
                    this.car = car;
                }

                public override string ToString() => $"{nameof(BalloonToSpawn)}(prefab: {prefab}, car: {car})";
                public override int GetHashCode() {
                    unchecked {
                        var hashCode = 0;
                        hashCode = (hashCode * 397) ^ (prefab != null ? prefab.GetHashCode() : 0);
                        hashCode = (hashCode * 397) ^ car.GetHashCode();
                        return hashCode;
                    }
                }
                public bool Equals(BalloonToSpawn other) => prefab.Equals(other.prefab) && car.Equals(other.car);
                public override bool Equals(object obj) => obj is BalloonToSpawn && Equals((BalloonToSpawn) obj);

                public static bool operator ==(BalloonToSpawn left, BalloonToSpawn right) => left.Equals(right);
                public static bool operator !=(BalloonToSpawn left, BalloonToSpawn right) => !left.Equals(right);
            }
            
            /// <summary>
            /// Instantiates the prefab under balloonParent, places it at a random x between
            /// spawnXStart and spawnXEnd at height spawnY, then activates it.
            /// </summary>
            Balloon spawnBalloon(ref Rng rng, Balloon prefab) {
                var balloon = Object.Instantiate(prefab, backing.balloonParent);

                var pos = balloon.transform.position;
                var x = rng.nextFloatInRange(new FRange(backing.spawnXStart, backing.spawnXEnd), ref rng);
                pos.x = x;
                pos.y = backing.spawnY;
                balloon.transform.position = pos;
                balloon.gameObject.SetActive(true);
                
                return balloon;
            }

            /// <summary>
            /// Builds a car from the shared prefab using the binding's sprites and default parts
            /// with no player-specific data, then attaches an auto-driver that waits for terrain
            /// contact.
            /// </summary>
            void createCar(Vector3 position, BalloonCar car) {
                var spawnedCar = Object.Instantiate(backing.carPrefab);
                spawnedCar.init(true, new BaseCar.CarInitData(
                    car.binding.sprites, 
                    car.binding.sprites.defaultCarParts(), 
                    carMaterialFactory, 
                    Option<BaseCar.PlayerCarSpecificInitData>.None
                ).some());
                spawnedCar.transform.position = position;

                var autoPlay = spawnedCar.gameObject.AddComponent<CarAutoPlay>();
                autoPlay.car = spawnedCar;

                // The first terrain contact sets the driver going; subscribeForOneEvent reacts to
                // just that first matching collision.
                spawnedCar.collisionEnters
                    .filter(collision2D => collision2D.gameObject.layer == (int) unity_setting_handles.Layers.Terrain)
                    .subscribeForOneEvent(
                        spawnedCar.gameObject.asDisposableTracker(),
                        _ => {
                            autoPlay.go = true;
                        }
                    );
                // The first touch of any listed destruction collider destroys the car; both
                // subscriptions are tied to the car's own GameObject.
                spawnedCar.collisionEnters
                    .filter(collision2D => backing.carDestructionColliders.anyGCFree(coll => collision2D.collider == coll))
                    .subscribeForOneEvent(
                        spawnedCar.gameObject.asDisposableTracker(),
                        _ => {
                            Object.Destroy(spawnedCar.gameObject);
                        }
                    );
            }

            /// <summary>
            /// Spawning stops first so no new pop handlers are added, then the tracker drops any
            /// that are still pending, then base cleanup runs.
            /// </summary>
            public override void disable() {
                spawningCoroutine.stop();
                tracker.Dispose();
                base.disable();
            }

            public override GameObject gameObject => backing.gameObject;
        }
    }

    [Serializable]
    public class BalloonPopingGameSceneRef : RuntimeSceneRefWithComponent<BalloonPoppingScreenBinding> {}
}
