/*
 * Runs the memory card mini game: the cards are shuffled, each card pair is given a car, and the
 * player flips two cards per turn. When the two cards show the same car they stay open; otherwise
 * both flip back once their opening animations finish. The public create method validates the card
 * count and then builds the Init screen, which sets up the buttons, board and click handlers in
 * its constructor. The only state shared between handlers is cardInMemory and the list of pairs
 * not yet matched. Matching the last pair fires the completion events and reports completion
 * through the coin-reward base class. Replay reloads the scene and pushes a fresh Init built with
 * the same arguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.modules.code_events.Events;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using AdvancedInspector;
using DG.Tweening;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Data;
using Code.Screens.MiniGames;
using Assets.modules.screen_controller;
using Assets.Code.Screens;
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using com.beltelor.LORVARELLib.validations;
using MaybeC = com.beltelor.LORVARELLib.Functional.Option<Code.Screens.MiniGames.MiniGameWithCoinsReward.MiniGameCoinsParams>;

namespace Assets.Code.MiniGames {
  using com.beltelor.LORVARELLib.Reactive;
  public sealed class MemoryScreenBinding : ScreenBehaviour {
    /// <summary>
    /// Each pair holds two cards that must show the same car; create checks its length against the
    /// cars through MiniGamesScreen.validate.
    /// </summary>
    [SerializeField, NotNull, NonEmpty] MemoryCardPair[] _parts;
    
    [SerializeField] private UnityOptionUIClickForwarder quitButton;
    [SerializeField] [NotNull] private UIClickForwarder replayButton;
    
    /// <summary>
    /// Inspector hooks invoked from the click handlers: opened on every accepted click, then
    /// matched or mismatched when a turn's second card is opened.
    /// </summary>
    [SerializeField, NotNull, CreateDerived] CodeEvent[]
      onAnyCardOpened = CodeEvent.empty,
      onAnyCardMatched = CodeEvent.empty,
      onAnyCardMismatched = CodeEvent.empty;
    
    [SerializeField, NotNull, CreateDerived, Help(HelpType.Info, "Emitted when all the memory cards are filled correctly.")]
    CodeEvent[] allMatchedCorrectly = CodeEvent.empty;
    
    /// <summary>
    /// One opened card together with the car it shows, kept so the next click can be compared
    /// against it.
    /// </summary>
    struct ClickedMemoryCard {
      public readonly MemoryCard card;
      private readonly CarSprites car;

      public ClickedMemoryCard(MemoryCard card, CarSprites car) {
        this.card = card;
        this.car = car;
      }

      // Doesn't match if they are the same card or if they don't match by car.
      public bool matches(ClickedMemoryCard other) =>
        car == other.car
        && card.toggleable != other.card.toggleable;
    }

    /// <summary>
    /// A board pair bound to the car prefab that both of its cards display.
    /// </summary>
    struct MemoryCardPairWithCar {
      public readonly MemoryCardPair memoryCardPair;
      public readonly CarSprites carPrefab;

      public MemoryCardPairWithCar(MemoryCardPair memoryCardPair, CarSprites carPrefab) {
        this.memoryCardPair = memoryCardPair;
        this.carPrefab = carPrefab;
      }

      public void instantiate(CarMaterialFactory carMaterialFactory) {
        instantiateAt(memoryCardPair.firstPart.spawnCarInto, carMaterialFactory);
        instantiateAt(memoryCardPair.secondPart.spawnCarInto, carMaterialFactory);
      }

      /// <summary>
      /// worldPositionStays false keeps the prefab's local transform relative to the spawn point,
      /// so the car sits where the card expects it.
      /// </summary>
      void instantiateAt(Transform spawnPoint, CarMaterialFactory carMaterialFactory) {
        var carSprites = UnityEngine.Object.Instantiate(carPrefab, spawnPoint, worldPositionStays: false);
        carSprites.applyIconOffsetAndScale();
        // Loads the prefab's default parts with no layer override.
        carSprites.spawnCarParts(new CarSprites.LoaderArgs(carSprites.defaultCarParts(), F.none<UnityLayer>(), carMaterialFactory));
      }
    }

    /// <summary>
    /// The screen instance; construction is private, so callers go through create and its
    /// validation, while replay builds a new one directly.
    /// </summary>
    public class Init : MiniGameWithCoinsReward {
      private readonly MemoryScreenBinding backing;
      private readonly List<MemoryCardPairWithCar> unflippedCardPairs;

      public override Option<IScreenAssociatedScene> associatedScene { get; }

      public override bool useBackground => false;

      protected override Duration waitBeforeShowingCoins => DurationExts.seconds(2);

      protected override string minigamePrefKey => "Memory";

      /// <summary>
      /// The first card opened in the current turn; None between turns.
      /// </summary>
      Option<ClickedMemoryCard> cardInMemory = Option<ClickedMemoryCard>.None;

      Init(
        NonEmpty<ImmutableList<CarBinding>> cars, MemoryScreenBinding backing,
        IObserver<ScreenEvent> eventStream, RuntimeSceneRefWithComponent<MemoryScreenBinding> sceneRef, 
        LoadingCoverBinding.Init loading, CarMaterialFactory carMaterialFactory,
        LORVARELAnalytics analytics, MaybeC maybeCoinsParams
      ) : base(ScreensEnum.MiniGameMemory, analytics, maybeCoinsParams) {
        this.backing = backing;
        associatedScene = F.some((IScreenAssociatedScene) new ScreenAssociatedScene(sceneRef));
        
        // Called on every construction, so each replay reports a new start.
        reportStart(null);
        
        foreach (var quitButton in backing.quitButton.value) {
          quitButton.onClick.subscribe(backing.gameObject, _ => eventStream.push(ScreenEventBackClicked.default_));
        }
        // Ignore clicks on the Replay button while the coins view is shown.
        backing.replayButton.onClick
          .filter(_ => coinsViewEnabled.value == false)
          .subscribe(
            backing.gameObject, _ => {
              // Shows the cover, leaves the current screen, reloads the scene, then switches to a
              // new Init bound to the freshly loaded binding and hides the cover.
              loading.startedLoading(showLogo: false, showSpinningWheel: false);
              eventStream.push(ScreenEventBackClicked.default_);
              sceneRef.load().onComplete(binding => {
                eventStream.push(new ScreenEventChangeToScreen(
                  new Init(
                    cars, binding, eventStream, sceneRef, loading,
                    carMaterialFactory, analytics, maybeCoinsParams
                  )));
                loading.finishedLoading();
                    });
              }
            );
        
        gameObject = backing.gameObject;
        
        // One generator drives both shuffles; passing it by ref lets the car ordering continue
        // from where the position shuffle stopped.
        var rng = Rng.now;
        var parts = backing._parts.ToImmutableList().toNonEmpty().get;
        shuffleCards(parts, ref rng);
        // Cars are put in random order by sorting on random keys, then zipped with the shuffled
        // card pairs so each pair gets one car.
        unflippedCardPairs = cars.a.OrderBySafe(_ => rng.nextInt(ref rng)).zip(parts.a)
          .Select(tpl => new MemoryCardPairWithCar(tpl._2, tpl._1.sprites)).ToList();
        
        // Every car is spawned into both cards of its pair before any click can be handled.
        foreach (var pair in unflippedCardPairs) pair.instantiate(carMaterialFactory);
        
        foreach (var pair in unflippedCardPairs) {
          subscribeClick(pair.memoryCardPair.firstPart, pair);
          subscribeClick(pair.memoryCardPair.secondPart, pair);
        }
      }
      
      /// <summary>
      /// Collects all 2n card positions, sorts them by random keys and hands them back in twos;
      /// with 3 pairs, pair i gets positions 2i and 2i+1 out of 6. The ref parameter is copied to a
      /// local because a lambda cannot capture a ref parameter, and it is written back at the end
      /// so the caller sees the advanced state.
      /// </summary>
      static void shuffleCards(NonEmpty<ImmutableList<MemoryCardPair>> pairs, ref Rng rng) {
        var r = rng;
        var orderedPositions = pairs.a.SelectMany(pair => new[] {
          pair.firstPart.toggleable.transform.position,
          pair.secondPart.toggleable.transform.position
        }).OrderBySafe(_ => r.nextInt(ref r)).ToArray();
        
        for (var i = 0; i < pairs.a.Count; i++) {
          var cardPair = pairs.a[i];
          cardPair.firstPart.toggleable.transform.position   = orderedPositions[i * 2];
          cardPair.secondPart.toggleable.transform.position = orderedPositions[i * 2 + 1];
        }
        rng = r;
      }

      /// <summary>
      /// If validation reports an error it becomes the Left result; otherwise the lambda builds the
      /// screen as the Right result.
      /// </summary>
      public static Either<ErrorMsg, Init> create(
        NonEmpty<ImmutableList<CarBinding>> cars, MemoryScreenBinding backing,
        IObserver<ScreenEvent> eventStream, RuntimeSceneRefWithComponent<MemoryScreenBinding> sceneRef, 
        LoadingCoverBinding.Init loading, CarMaterialFactory carMaterialFactory, 
        LORVARELAnalytics analytics, MaybeC maybeCoinsParams
      ) =>
        MiniGamesScreen.validate(MiniGamesScreen.MiniGameType.Memory, cars, backing._parts.Length)
        .toLeft(() => new Init(
          cars, backing, eventStream, sceneRef, loading, carMaterialFactory,
          analytics, maybeCoinsParams
        ));

      void subscribeClick(MemoryCard card, MemoryCardPairWithCar clickedCardPair) {
        var toggleable = card.toggleable;

        toggleable.click.subscribe(backing.gameObject, _ => {
          // Bail if already flipped.
          if (toggleable.state != TwoStateToggleable.State.A) return;
          
          toggleable.playForward();
          backing.onAnyCardOpened.invoke();
            
          var clicked = new ClickedMemoryCard(card, clickedCardPair.carPrefab);

          // A card is already remembered, so this is the turn's second card; either outcome clears
          // the memory.
          if (cardInMemory.isSome) {
            var inMemory = cardInMemory.__unsafeGetValue;
            // Clicking the remembered card again cannot get here, since its state is no longer A,
            // so matches only has to compare cars.
            if (clicked.matches(inMemory)) onFlipSuccess(clickedCardPair);
            else onFlipFailure(card, inMemory);
          }
          else {
            cardInMemory = clicked.some();
          }
        });
      }

      private void onFlipSuccess(MemoryCardPairWithCar flippedCardPair) {
        // Remove depends on the struct's default field-by-field equality to find the same
        // pair-and-car entry.
        unflippedCardPairs.Remove(flippedCardPair);
        
        backing.onAnyCardMatched.invoke();
        flippedCardPair.memoryCardPair.firstPart.onMatch();
        flippedCardPair.memoryCardPair.secondPart.onMatch();

        // The list empties only once every pair has been matched, which ends the game.
        if (unflippedCardPairs.isEmpty()) {
          backing.allMatchedCorrectly.invoke();
          reportCompletion(null);
          _miniGameCompleted.push(F.unit);
        }
        cardInMemory = Option<ClickedMemoryCard>.None;
      }

      private void onFlipFailure(MemoryCard flippedCard, ClickedMemoryCard cardInMemory) {
        backing.onAnyCardMismatched.invoke();
        
        flippedCard.onMismatch();
        cardInMemory.card.onMismatch();
        
        // The rollback waits until both cards have reached state B, so neither card snaps back in
        // the middle of its opening animation.
        var endState = onToggleableEndState(flippedCard.toggleable)
          .flatMap(_ => onToggleableEndState(cardInMemory.card.toggleable));
        endState.onComplete(_ => {
          flippedCard.toggleable.rollBack();
          cardInMemory.card.toggleable.rollBack();
        });
        // The parameter shadows the field, so this. is needed to reset the remembered card and not
        // the argument.
        this.cardInMemory = this.cardInMemory.none;
      }

      public override GameObject gameObject { get; protected set; }

      /// <summary>
      /// Completes immediately when the card is already fully open; otherwise completes when its
      /// current animation ends.
      /// </summary>
      static Future<Unit> onToggleableEndState(TwoStateToggleable toggleable) =>
        toggleable.state == TwoStateToggleable.State.B
          ? Future.successful(F.unit)
          : toggleable.current.toFuture();
    }
  }

  /// <summary>
  /// Concrete serializable reference to the memory game scene, which carries a MemoryScreenBinding.
  /// </summary>
  [Serializable]
  public class MemoryGameSceneRef : RuntimeSceneRefWithComponent<MemoryScreenBinding> { }
}
