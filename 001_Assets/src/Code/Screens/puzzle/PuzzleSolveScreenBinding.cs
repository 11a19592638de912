/*
 * Hosts one puzzle solve screen as a coins-reward mini-game. Init creates the puzzle binding for
 * the given puzzle box with no preset part states, tracks it, reports the start, and then listens
 * to the binding's completion signal. A true value reports completion and fires the mini-game
 * completed event. Every value, true or false, shows or hides the next and retry buttons. The base
 * tracker is exposed as dt so callers can tie subscriptions, such as the next button setup, to
 * this screen's lifetime.
 */
using System.Collections.Generic;
using Assets.Code.Init;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.modules.puzzle;
using Assets.modules.screen_controller;
using Code.Screens.MiniGames;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Code.Screens.puzzle {
  public class PuzzleSolveScreenBinding : ScreenBehaviour {
    [SerializeField, NotNull] Assets.modules.puzzle.PuzzleSolveBinding puzzleSolveBinding;
    [SerializeField, NotNull] MiniGameSelectButton nextButton;

    public class Init : MiniGameWithCoinsReward {
      readonly PuzzleSolveScreenBinding backing;
      /// <summary>
      /// Same object as the base tracker, so anything tracked through dt is disposed with this
      /// screen.
      /// </summary>
      public readonly IDisposableTracker dt;

      public override Option<IScreenAssociatedScene> associatedScene { get; }
      public override bool useBackground => false;
      public MiniGameSelectButton nextButton => backing.nextButton;

      /// <summary>
      /// Half a second passes before the coins reward is shown.
      /// </summary>
      protected override Duration waitBeforeShowingCoins => 0.5f.seconds();
      /// <summary>
      /// Passed to the base class as this mini-game's preference key.
      /// </summary>
      protected override string minigamePrefKey => "Puzzle";

      public Init(
        PuzzleSolveScreenBinding backing, PuzzleBox puzzleBox, RuntimeSceneRef sceneRef,
        LORVARELAnalytics analytics, Option<MiniGameCoinsParams> maybeCoinsParams
      ) : base(ScreensEnum.PuzzleSolve, analytics, maybeCoinsParams) {
        this.backing = backing;
        dt = tracker;
        associatedScene = new ScreenAssociatedScene(sceneRef).some<IScreenAssociatedScene>();
        var puzzleSolveBindingInit = new PuzzleSolveBinding.Init(
          backing.puzzleSolveBinding, puzzleBox, F.none<Dictionary<Point2D, IRxRef<PuzzleSolveBinding.PartState>>>()
        );
        tracker.track(puzzleSolveBindingInit);
        // The start is reported before the completion subscriptions are made.
        reportStart();
        puzzleSolveBindingInit.puzzleCompletionRx.filter(completed => completed).subscribe(tracker, _ => {
          reportCompletion();
          _miniGameCompleted.push(F.unit);
        });
        // While the puzzle is unsolved, both the next and retry buttons stay hidden; they appear
        // once completion becomes true.
        puzzleSolveBindingInit.puzzleCompletionRx.subscribe(tracker, puzzleCompleted => {
          backing.nextButton.gameObject.SetActive(puzzleCompleted);
          puzzleSolveBindingInit.retryButton.gameObject.SetActive(puzzleCompleted);
        });
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
