/*
 * Links the mini games hub's five buttons to their games. Each button goes through setupGame: a
 * tap loads the game's scene from its scene ref, builds the game's screen from the component found
 * in that scene, and pushes a change-to-screen event for it. A single gameLoading flag is shared
 * by all five buttons, so only one game loads at a time. The flag is cleared when the hub is
 * entered again or when building a screen fails. All button subscriptions live in one tracker,
 * which Dispose releases.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Factories;
using Assets.Code.Screens.puzzle;
using Assets.modules.screen_controller;
using Code.Screens.MiniGames;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.MiniGames {
  using com.beltelor.LORVARELLib.Reactive;
  /// <summary>The hub of the mini games: a button for each game, which loads the game's scene and opens it.</summary>
  public class MiniGamesScreen : ScreenBehaviour {
    /// <summary>
    /// Each subclass fixes the generic button type to one game's scene ref, so the serialized
    /// fields below have concrete types.
    /// </summary>
    [Serializable] public class BalloonPoppingButton : MiniGameButtonWithRuntimeSceneRef<BalloonPopingGameSceneRef> {}
    [Serializable] public class MemoryButton : MiniGameButtonWithRuntimeSceneRef<MemoryGameSceneRef> {}
    [Serializable] public class MatchShapesButton : MiniGameButtonWithRuntimeSceneRef<MatchShapesGameSceneRef> {}
    [Serializable] public class ColoringBookButton : MiniGameButtonWithRuntimeSceneRef<ColoringBookSceneRef> {}
    /// <summary>
    /// The puzzles button's scene ref, whose loaded scene yields a PuzzleSelectionScreenBinding.
    /// </summary>
    [Serializable] public class PuzzleSelectionSceneRef : RuntimeSceneRefWithComponent<PuzzleSelectionScreenBinding> {}
    [Serializable] public class PuzzlesButton : MiniGameButtonWithRuntimeSceneRef<PuzzleSelectionSceneRef> {}

    [SerializeField, NotNull] BalloonPoppingButton _balloonPopping;
    [SerializeField, NotNull] MemoryButton _memory;
    [SerializeField, NotNull] MatchShapesButton _matchShapes;
    [SerializeField, NotNull] ColoringBookButton _coloringBook;
    [SerializeField, NotNull] PuzzlesButton _puzzles;

    /// <summary>The games that are checked against the cars they are given.</summary>
    public enum MiniGameType { Memory, MatchShapes }

    /// <summary>A game needs at least one part (a card pair, a shape) to place a car on.</summary>
    public static Option<ErrorMsg> validate(
      MiniGameType type, NonEmpty<ImmutableList<CarBinding>> cars, int partsCount
    ) =>
      partsCount > 0
        ? F.none<ErrorMsg>()
        : new ErrorMsg($"{type}: no parts for {cars.a.Count} cars").some();

    public class Init : DefaultScreen, GameUsableScreen {
      /// <summary>
      /// Joins a game's button: a tap while onClickEnabled runs the game, or, when it requires a
      /// rewarded video, runs it once the video is watched.
      /// </summary>
      public delegate void SetupMiniGameLockableButtonFn(
        MiniGameSelectButton button, IRxVal<bool> onClickEnabled, IDisposableTracker dt,
        bool requiresRewardedAd, string analyticsScreenName, Action run
      );

      readonly MiniGamesScreen backing;
      readonly IObserver<ScreenEvent> eventStream;
      readonly SetupMiniGameLockableButtonFn setupButtonFn;
      readonly DisposableTracker tracker = new DisposableTracker();
      /// <summary>
      /// Set by the first tap and checked by every later tap, so a second tap during an
      /// asynchronous load is ignored. Only a failed screen build or onEnter clears it.
      /// </summary>
      bool gameLoading;

      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;
      public override GameObject gameObject => backing.gameObject;

      public Init(
        MiniGamesScreen backing, IObserver<ScreenEvent> eventStream, ImmutableArray<WorldModel> worlds,
        LoadingCoverBinding.Init loading, IRxVal<bool> bannerIsShowing, CarMaterialFactory carMaterialFactory,
        LORVARELAnalytics analytics, Option<MiniGameWithCoinsReward.MiniGameCoinsParams> maybeCoinsParams,
        MiniGamesCfg cfg, RewardedAds ads, LazyVal<DialogFactory> dialogFactory
      ) : base(ScreensEnum.MiniGames) {
        this.backing = backing;
        this.eventStream = eventStream;
        // A video is needed only if the caller asks for one and the config enables rewarded video
        // monetization. For example, requiresRewardedAd true with monetization off gives a
        // constant false. setupGame always passes false, but the coloring book and puzzle
        // selection screens receive this same function.
        setupButtonFn = (button, onClickEnabled, dt, requiresRewardedAd, analyticsScreenName, run) =>
          new MiniGameSelectButton.Init(
            button, onClickEnabled, dt, (requiresRewardedAd && cfg.rewardedVideoMonetizationEnabled).constRx(),
            run, ads, analyticsScreenName, dialogFactory
          );

        // The games show the cars of every world.
        var cars = worlds.SelectMany(w => w.binding.cars).ToImmutableList().toNonEmpty().get;

        // Wraps screens whose construction cannot fail, so all five games share setupGame's
        // Either-returning factory type.
        Either<ErrorMsg, GameUsableScreen> screen(GameUsableScreen s) => Either<ErrorMsg, GameUsableScreen>.Right(s);

        setupGame(backing._balloonPopping.button, backing._balloonPopping.sceneRef, (b, sceneRef) => screen(
          new BalloonPoppingScreenBinding.Init(b, eventStream, cars, sceneRef, loading, carMaterialFactory, analytics, maybeCoinsParams)
        ));
        // create can return an error instead of a screen. The successful side is widened to
        // GameUsableScreen to match setupGame's type.
        setupGame(backing._memory.button, backing._memory.sceneRef, (b, sceneRef) =>
          MemoryScreenBinding.Init.create(cars, b, eventStream, sceneRef, loading, carMaterialFactory, analytics, maybeCoinsParams)
            .mapRight(s => (GameUsableScreen) s)
        );
        setupGame(backing._matchShapes.button, backing._matchShapes.sceneRef, (b, sceneRef) =>
          MatchShapesScreenBinding.Init.create(
            cars, b, eventStream, sceneRef, loading, bannerIsShowing, carMaterialFactory, analytics, maybeCoinsParams
          ).mapRight(s => (GameUsableScreen) s)
        );
        setupGame(backing._coloringBook.button, backing._coloringBook.sceneRef, (b, sceneRef) => screen(
          new ColoringBookBinding.Init(b, eventStream, sceneRef, setupButtonFn, analytics)
        ));
        setupGame(backing._puzzles.button, backing._puzzles.sceneRef, (b, sceneRef) => screen(
          new PuzzleSelectionScreenBinding.Init(b, eventStream, sceneRef, loading, setupButtonFn, analytics, maybeCoinsParams)
        ));
      }

      /// <summary>A tap loads the game's scene and opens the game; taps while a game loads do nothing.</summary>
      void setupGame<A>(
        MiniGameSelectButton button, RuntimeSceneRefWithComponent<A> sceneRef,
        Fn<A, RuntimeSceneRefWithComponent<A>, Either<ErrorMsg, GameUsableScreen>> createScreen
      ) where A : Component =>
        setupButtonFn(button, true.constRx(), tracker, false, this.analyticsScreenName(), () => {
          // The flag is set before the load starts. A tap that arrives while the scene is still
          // loading therefore returns here.
          if (gameLoading) return;
          gameLoading = true;
          // The screen is built only after the scene has loaded, because its binding is the
          // component taken from that scene.
          sceneRef.load().onComplete(binding => createScreen(binding, sceneRef).voidFold(
            error => {
              Log.d.error(error.ToString());
              // On error the loaded scene is unloaded by name, and the flag is cleared so the
              // player can tap again.
              SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName(sceneRef.sceneName));
              gameLoading = false;
            },
            s => eventStream.push(new ScreenEventChangeToScreen(s))
          ));
        });

      public override void onEnter() {
        base.onEnter();
        // A successful load never clears the flag itself. Clearing it here makes the buttons
        // respond again once the player returns to the hub.
        gameLoading = false;
      }

      /// <summary>
      /// Releases the subscriptions that setupButtonFn made on the tracker for each button.
      /// </summary>
      public void Dispose() => tracker.Dispose();
    }
  }
}
