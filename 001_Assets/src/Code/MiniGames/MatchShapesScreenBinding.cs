/*
 * Runs a drag-and-drop mini game in which car sprites sit on shapes and must be dragged onto their
 * matching holes, each hole showing a tinted silhouette copy of its car. The MonoBehaviour holds
 * scene references and CodeEvent callbacks, and the nested Init builds a round in its constructor,
 * wiring the quit and replay buttons and a per-frame input loop. Each frame, a mouse press picks
 * the nearest unslotted car within tolerance, dragging moves it with the cursor, and release
 * either snaps it into its own hole or tweens it back to its shape. When no unslotted cars remain
 * after a release, completion is pushed and reported.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using AdvancedInspector;
using Anima2D;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.code_events.Events;
using Assets.modules.screen_controller;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Data.typeclasses;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.validations;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using Code.Screens.MiniGames;
using com.beltelor.ObroVia.Data;
using Spine.Unity;
using static com.beltelor.LORVARELLib.Functional.F;
using static Assets.modules.code_events.Events.CodeEventExts;
using static com.beltelor.LORVARELLib.Extensions.AnyExts;
using static com.beltelor.LORVARELLib.Extensions.IDictionaryExts;
using static com.beltelor.LORVARELLib.Reactive.ObservableOps;
using static com.beltelor.LORVARELLib.Extensions.ICollectionExts;
using static com.beltelor.LORVARELLib.Extensions.IListExts;
using static com.beltelor.LORVARELLib.Extensions.IEnumerableExts;
using static com.beltelor.LORVARELLib.Extensions.ArrayExts;

namespace Assets.Code.MiniGames {
  using com.beltelor.LORVARELLib.Reactive;
  public class MatchShapesScreenBinding : ScreenBehaviour {
    /// <summary>
    /// Projects the mouse into world space at the cars' depth; `new` hides an inherited member of
    /// the same name.
    /// </summary>
    [SerializeField, NotNull] new Camera _camera;
    [SerializeField, NotNull, Help(HelpType.InformationOnly, "Enabled if banner is showing.")] 
    GameObject bannerSpacer;
    /// <summary>
    /// Each entry pairs a hole with a shape; Init calls `.get` on non-empty conversions of this
    /// array, so it must have at least one entry.
    /// </summary>
    [SerializeField, NotNull, NonEmpty] HoleAndShape[] _parts;
    [SerializeField] Color _silhouetteMainColor;
    [SerializeField, NotNull] Material _silhouetteMaterial;
    [SerializeField, NotNull, Help(HelpType.InformationOnly, "Button that will go back to main screen when clicked")] 
    UnityOptionUIClickForwarder quitButton;
    [SerializeField, NotNull, Help(HelpType.InformationOnly, "Button that will reload mini game when clicked")]
    UIClickForwarder replayButton;

    #region Callbacks

    /// <summary>
    /// Scene-wide hooks fired for each drag or drop outcome, alongside the per-shape and per-hole
    /// callbacks on the HoleAndShape involved.
    /// </summary>
    [SerializeField, NotNull, CreateDerived] CodeEvent[] 
      onAnyShapeDragStarted = CodeEvent.empty,
      onAnyShapeMatchedIntoSlot = CodeEvent.empty,
      onAnyShapeMismatchedIntoSlot = CodeEvent.empty,
      onAnyShapeEndedNotOnASlot = CodeEvent.empty,
      onAnyShapeReturnedToStartPosition = CodeEvent.empty;
    [SerializeField, NotNull, CreateDerived, Help(HelpType.InformationOnly, "Emitted when all the slots have been filled.")] 
    CodeEvent[] allSlotsFilled = CodeEvent.empty;

    #endregion
    
    /// <summary>
    /// A value type, but every copy refers to the same Transform and renderer lists, so sorting
    /// changes made through any copy reach the same renderers; List.Remove matches copies by
    /// comparing their fields.
    /// </summary>
    struct DraggableCar {
      /// <summary>
      /// Added on pickup and subtracted when the car is slotted or returns home, so the dragged car
      /// draws above the others; a renderer at 5 goes to 105 and back to 5.
      /// </summary>
      public const int SORTING_ORDER_CHANGE = 100;
      public readonly HoleAndShape holeAndShape;
      public readonly Transform carTransform;
      public readonly CarSprites silhouette;
      readonly ImmutableList<SpriteRenderer> spriteRenderers;
      readonly ImmutableList<MeshRenderer> meshRenderers;

      public DraggableCar(CarSprites car, HoleAndShape holeAndShape, Color silhouetteMainColor, Material silhouetteMaterial) {
        this.holeAndShape = holeAndShape;
        spriteRenderers = car.gameObject.GetComponentsInChildren<SpriteRenderer>().ToImmutableList();
        meshRenderers = car.gameObject.GetComponentsInChildren<MeshRenderer>().ToImmutableList();
        carTransform = car.transform;
        silhouette = createCarSilhouette(car, holeAndShape.hole.transform, silhouetteMainColor, silhouetteMaterial);
      }

      public void addSortingOrder(int sortingOrder) {
        foreach (var spriteRenderer in spriteRenderers) spriteRenderer.sortingOrder += sortingOrder;
        foreach (var meshRenderer in meshRenderers) meshRenderer.sortingOrder += sortingOrder;
      }
      
      /// <summary>
      /// Clones the whole car under the hole at its origin, then turns the clone into a flat,
      /// tinted, static silhouette drawn behind the real cars.
      /// </summary>
      static CarSprites createCarSilhouette(CarSprites car, Transform parent, Color silhouetteMainColor, Material silhouetteMaterial) {
        var carSilhouette = Instantiate(car, parent, false);
        carSilhouette.transform.localPosition = Vector3.zero;
        var skeletonAnimations = carSilhouette.GetComponentsInChildren<SkeletonAnimation>();
        foreach (var skeletonAnimation in skeletonAnimations) {
          // One manual Update and LateUpdate builds the current pose before the component is
          // disabled, so the silhouette keeps a still pose instead of animating.
          skeletonAnimation.Update();
          skeletonAnimation.LateUpdate();
          skeletonAnimation.enabled = false;
        }
        var spriteRendererArray = carSilhouette.GetComponentsInChildren<SpriteRenderer>();
        foreach (var spriteRenderer in spriteRendererArray) {
          spriteRenderer.color = silhouetteMainColor;
          spriteRenderer.material = silhouetteMaterial;
          // Pushes the silhouette 20 orders behind the car renderers so a slotted car draws over
          // it.
          spriteRenderer.sortingOrder -= 20;
        }
        var meshRendererArray = carSilhouette.GetComponentsInChildren<MeshRenderer>();
        foreach (var meshRenderer in meshRendererArray) {
          // Each original material gets its own silhouette-material instance so that it keeps its
          // own main texture.
          meshRenderer.materials = meshRenderer.materials.map(origMaterial => {
            var material = Instantiate(silhouetteMaterial);
            material.mainTexture = origMaterial.mainTexture;
            return material;
          });
          meshRenderer.material.color = silhouetteMainColor;
          meshRenderer.sortingOrder -= 20;
        }
        var particleEffects = carSilhouette.GetComponentsInChildren<ParticleSystem>();

        // Stops particles so the silhouette emits no effects.
        foreach (var particle in particleEffects) { particle.Stop(); }

        return carSilhouette;
      }
    }

    public class Init : MiniGameWithCoinsReward {
      /// <summary>
      /// Durations in seconds for the return tween and the move into a hole.
      /// </summary>
      const float SNAP_BACK_TIME = .3f, SNAP_IN_TIME = .1f;
      /// <summary>
      /// Squared so checks skip a square root; used both to pick a car and to accept a drop. A car
      /// 12 units from the cursor gives 144 ≤ 225 and is picked, while 16 units gives 256 and is
      /// not.
      /// </summary>
      const float SQR_TOLERANCE = 15 * 15;
      readonly MatchShapesScreenBinding backing;
      /// <summary>
      /// Cars still in play and not being dragged; a car leaves the list on pickup and comes back
      /// only on a failed drop, so an empty list after a release means every car is matched.
      /// </summary>
      readonly List<DraggableCar> unslottedShapes;
      /// <summary>
      /// In-flight return tweens keyed by car transform, so a new pickup can stop one; entries are
      /// removed by the tween's OnKill callback.
      /// </summary>
      readonly Dictionary<Transform, Tweener> returnTweeners = new Dictionary<Transform, Tweener>();
      Option<DraggableCar> draggedShapeOpt = F.none<DraggableCar>();

      public override Option<IScreenAssociatedScene> associatedScene { get; }

      public override bool useBackground => false;

      protected override Duration waitBeforeShowingCoins => 2.seconds();
      protected override string minigamePrefKey => "MatchShapes";

      Init(
        NonEmpty<ImmutableList<CarBinding>> cars,
        MatchShapesScreenBinding backing,
        IObserver<ScreenEvent> eventStream,
        RuntimeSceneRefWithComponent<MatchShapesScreenBinding> sceneRef,
        LoadingCoverBinding.Init loading,
        IRxVal<bool> bannerIsShowing,
        CarMaterialFactory carMaterialFactory,
        LORVARELAnalytics analytics,
        Option<MiniGameCoinsParams> maybeCoinsParams
      ) : base(ScreensEnum.MiniGameMatchShapes, analytics, maybeCoinsParams) {
        this.backing = backing;
      
        associatedScene = some((IScreenAssociatedScene) new ScreenAssociatedScene(sceneRef));

        // The banner spacer's active state follows bannerIsShowing for as long as the screen
        // object lives.
        bannerIsShowing.subscribe(backing.gameObject, backing.bannerSpacer.SetActive);
        
        reportStart();
        
        // The quit button is optional; this loop runs once if present and not at all otherwise.
        foreach (var quitOption in backing.quitButton.value) {
          quitOption.onClick.subscribe(backing.gameObject, _ => eventStream.push(ScreenEventBackClicked.default_));
        }
        backing.replayButton.onClick
          // Replay only after the reward has been taken (or there were no rewards)
          .filter(_ => !coinsViewEnabled.value)
          .subscribe(backing.gameObject, _ => {
            loading.startedLoading(showLogo:false, showSpinningWheel:false);
            eventStream.push(ScreenEventBackClicked.default_);
            // Reloads the scene and, once it is loaded, pushes a fresh Init on the new binding
            // with all other arguments reused, then hides the loading cover.
            var loader = sceneRef.load();
            loader.onComplete(binding => {
              eventStream.push(new ScreenEventChangeToScreen(
                new Init(cars, binding, eventStream, sceneRef, loading, bannerIsShowing, carMaterialFactory, analytics, maybeCoinsParams)
              ));
              loading.finishedLoading();
            });
          });
        
        gameObject = backing.gameObject;

        // Seeded from the current time, so shuffles and car choices differ between rounds.
        var rng = Rng.now;

        var parts = shuffle(backing._parts.ToImmutableList().toNonEmpty().get.a, ref rng).toNonEmpty().get;
        // With more cars than parts, a random subset of size parts.Count is taken; for example, 7
        // cars and 4 parts gives 4 random cars. With fewer cars, the zip below leaves the extra
        // parts without a car.
        var roundCars = cars.a.Count <= parts.a.Count
          ? cars
          : cars.a.takeRandomly(parts.a.Count, ref rng).toNonEmpty().get;

        // Ordering by random keys shuffles the cars; zip stops at the shorter side, pairing each
        // car with one part.
        unslottedShapes = roundCars.a.OrderBySafe(_ => rng.nextInt(ref rng)).zip(parts.a)
          .Select(tpl => {
            if (Log.d.isDebug()) Log.d.debug(tpl.ToString());
            // Each car is spawned under its shape at local zero with default parts and no layer
            // override, then wrapped with a silhouette in the paired hole.
            var carSprites = Instantiate(tpl._1.sprites, tpl._2.shape.transform, false);
            carSprites.spawnCarParts(new CarSprites.LoaderArgs(
              carSprites.defaultCarParts(), 
              none<UnityLayer>(),
              carMaterialFactory
            ));
            carSprites.transform.localPosition = Vector3.zero;
            carSprites.applyIconScale();
            return new DraggableCar(carSprites, tpl._2, backing._silhouetteMainColor, backing._silhouetteMaterial);
          })
          .ToList();

        // The list is non-empty here, and the first car's depth from the camera is used for every
        // mouse projection.
        var draggableCar = unslottedShapes[0];
        var distanceFromCamera = draggableCar.carTransform.position.z - backing._camera.transform.position.z;

        // Within one frame, a press is handled before dragging and release, so a press and release
        // in the same frame picks a car and drops it at once.
        ASync.EveryFrame(backing.gameObject, () => {
          var mousePos = backing._camera.ScreenToWorldPoint(
            new Vector3(Input.mousePosition.x, Input.mousePosition.y, distanceFromCamera)
          );
          if (Input.GetKeyDown(KeyCode.Mouse0)) {
            onMouseClick(mousePos);
          }
          if (draggedShapeOpt.isSome) {
            var draggedShape = draggedShapeOpt.__unsafeGetValue;
            onMouseDrag(mousePos, draggedShape);
            if (Input.GetKeyUp(KeyCode.Mouse0)) {
              onMouseUp(parts, draggedShape);
            }
          }
          return true;
        });
      }

      /// <summary>
      /// Validates the car count against the number of parts; a validation error becomes Left,
      /// otherwise Init is built lazily as Right.
      /// </summary>
      public static Either<ErrorMsg, Init> create(
        NonEmpty<ImmutableList<CarBinding>> cars, MatchShapesScreenBinding backing,
        IObserver<ScreenEvent> eventStream,
        RuntimeSceneRefWithComponent<MatchShapesScreenBinding> sceneRef,
        LoadingCoverBinding.Init loading,
        IRxVal<bool> bannerIsShowing,
        CarMaterialFactory carMaterialFactory,
        LORVARELAnalytics analytics,
        Option<MiniGameCoinsParams> maybeCoinsParams
      ) =>
        MiniGamesScreen.validate(
          MiniGamesScreen.MiniGameType.MatchShapes, cars, backing._parts.Length
        ).toLeft(() => new Init(cars, backing, eventStream, sceneRef, loading, bannerIsShowing, carMaterialFactory, analytics, maybeCoinsParams));

      public override GameObject gameObject { get; protected set; }

      /// <summary>
      /// Picks the closest unslotted car near the cursor and starts dragging it.
      /// </summary>
      void onMouseClick(Vector3 mousePos) {
        foreach (var clicked in getClickedShape(unslottedShapes, SQR_TOLERANCE, mousePos)) {
          foreach (var tween in returnTweeners.get(clicked.carTransform)) {
            tween.Kill();
            // A killed return tween skips OnComplete, so its sorting order decrease is applied
            // here; after the raise below, the car ends up raised once.
            onShapeSlottedIntoOriginalOrDestinationPlace(clicked);
          }
          draggedShapeOpt = clicked.some();
          unslottedShapes.Remove(clicked);
          clicked.addSortingOrder(DraggableCar.SORTING_ORDER_CHANGE);
          clicked.holeAndShape.shape.onShapeDragStarted();
          backing.onAnyShapeDragStarted.invoke();
        }
      }
      
      static void onMouseDrag(Vector3 mousePos, DraggableCar draggedShape) {
        draggedShape.carTransform.position = mousePos;
      }

      static float sqrDistanceBetween(DraggableCar draggedShape, HoleAndShape part) => 
        (draggedShape.carTransform.position - part.hole.transform.position).sqrMagnitude;
      
      /// <summary>
      /// Finds the nearest hole among all parts, including filled ones, and keeps it only within
      /// tolerance; the drop counts as a match only if that hole is the car's own. Dropping 10
      /// units from a different hole gives a mismatch, while 20 units from every hole gives a drop
      /// not on a slot.
      /// </summary>
      void onMouseUp(NonEmpty<ImmutableList<HoleAndShape>> parts, DraggableCar draggedShape) {
        var closestPart = parts.a.minBy(Comparable.float_, part => sqrDistanceBetween(draggedShape, part));
        closestPart = closestPart.filter(part => sqrDistanceBetween(draggedShape, part) <= SQR_TOLERANCE);
        var slot = closestPart.map(a => a.hole);

        // Option.exists with a value compares the chosen hole with the car's own hole.
        if (slot.exists(draggedShape.holeAndShape.hole)) onSlotted(draggedShape);
        else onSlotFailure(draggedShape, slot);

        // Checked after every release, but only a successful slot can leave the list empty, since
        // a failure re-adds the car.
        if (unslottedShapes.isEmpty()) {
          backing.allSlotsFilled.invoke();
          _miniGameCompleted.push(unit);
          reportCompletion();
        }

        // Clears the drag so the frame loop stops moving this car.
        draggedShapeOpt = draggedShapeOpt.none;
      }
      
      /// <summary>
      /// Runs only when the return tween completes; it lowers the sorting order and fires the
      /// return callbacks.
      /// </summary>
      void onReturnToStartPosition(DraggableCar draggedShape) {
        onShapeSlottedIntoOriginalOrDestinationPlace(draggedShape);
        draggedShape.holeAndShape.shape.onShapeReturnedToStartPosition();
        backing.onAnyShapeReturnedToStartPosition.invoke();
      }

      /// <summary>
      /// Puts the car back in play, fires the mismatch callbacks if it was released over a hole or
      /// the not-on-a-slot callbacks otherwise, then tweens it back to its shape.
      /// </summary>
      void onSlotFailure(DraggableCar draggableCar, Option<Hole> releasedOnHole) {
        unslottedShapes.Add(draggableCar);
        if (releasedOnHole.isSome) {
          releasedOnHole.__unsafeGetValue.onShapeMismatchedIntoSlot();
          draggableCar.holeAndShape.shape.onShapeMismatchedIntoSlot();
          backing.onAnyShapeMismatchedIntoSlot.invoke();
        }
        else {
          draggableCar.holeAndShape.shape.onShapeDragEndedNotOnASlot();
          backing.onAnyShapeEndedNotOnASlot.invoke();
        }

        // When the tween is killed by a new pickup, OnComplete does not run, so the return
        // callbacks are skipped; onMouseClick resets the sorting order for this drop.
        var returnTween = 
          draggableCar.carTransform
            .DOMove(draggableCar.holeAndShape.shape.transform.position, SNAP_BACK_TIME)
            .SetEase(Ease.InQuad)
            .OnComplete(() => onReturnToStartPosition(draggableCar))
            .OnKill(() => returnTweeners.Remove(draggableCar.carTransform));

        // Stored so that onMouseClick can kill the tween if the car is grabbed mid-return.
        returnTweeners[draggableCar.carTransform] = returnTween;
      }

      static void onShapeSlottedIntoOriginalOrDestinationPlace(DraggableCar draggedShape) {
        draggedShape.addSortingOrder(-DraggableCar.SORTING_ORDER_CHANGE);
      }

      /// <summary>
      /// The car is not returned to the unslotted list, so it can never be picked again; its
      /// silhouette shrinks to zero over 0.5 s and is then hidden.
      /// </summary>
      void onSlotted(DraggableCar draggedShape) {
        onShapeSlottedIntoOriginalOrDestinationPlace(draggedShape);
        draggedShape.holeAndShape.shape.onShapeMatchedIntoSlot();
        draggedShape.holeAndShape.hole.onShapeMatchedIntoSlot();
        backing.onAnyShapeMatchedIntoSlot.invoke();

        draggedShape
          .silhouette.transform
          .DOScale(0, .5f)
          .SetEase(Ease.OutExpo)
          .OnComplete(() => draggedShape.silhouette.gameObject.SetActive(false));

        var initialScale = draggedShape.carTransform.localScale;

        var slotInSequence = DOTween.Sequence().Append(
          draggedShape.carTransform.DOMove(
            draggedShape.holeAndShape.hole.transform.position,
            SNAP_IN_TIME
          ).SetEase(Ease.InQuad)
        );
        // Two yoyo loops grow the car to 1.1 times its scale and back over 0.1 s in total, ending
        // at the initial scale.
        slotInSequence.AppendCallback(() =>
          draggedShape.carTransform
            .DOScale(initialScale * 1.1f, .05f)
            .SetLoops(2, LoopType.Yoyo)
        );
      }

      /// <summary>
      /// Keeps only cars within tolerance of the cursor and returns the one with the smallest
      /// squared distance, or none if none are close enough.
      /// </summary>
      static Option<DraggableCar> getClickedShape(
        IEnumerable<DraggableCar> draggableShapes, 
        float sqrTolerance, Vector3 mousePos
      ) {
        var closest = draggableShapes.collect(dc => {
          var diff = dc.carTransform.position - mousePos;
          return diff.sqrMagnitude <= sqrTolerance ? some(t(dc, diff.sqrMagnitude)) : none<Tpl<DraggableCar, float>>();
        }).minBy(Comparable.float_, a => a._2);
        return closest.map(a => a._1);
      }

      /// <summary>
      /// Passes shape and hole selectors and a HoleAndShape constructor to shuffleTuplePairs, which
      /// uses and advances the shared rng.
      /// </summary>
      static ImmutableList<HoleAndShape> shuffle(ICollection<HoleAndShape> pieces, ref Rng rng) =>
        pieces.shuffleTuplePairs(ref rng, a => a.shape, a => a.hole, (shape, hole) => new HoleAndShape(shape, hole));
    }
  }
}
