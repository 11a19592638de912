/*
 * Drives the puzzle mini-game selection screen and chains puzzle solve screens. The binding holds
 * serialized entries pairing a puzzle box, its preview image and a solve-scene button. Init copies
 * each puzzle's texture into its image, reads a stored or random free puzzle index, and wires each
 * button through setupButtonFn so every other button requires a rewarded ad. Running a button
 * loads the solve scene additively under a loading cover and switches to its screen through
 * eventStream. It also sets up that screen's next button to go back and load the following puzzle,
 * wrapping around. The puzzleSolveScreenActive flag blocks repeated loads until onEnter clears it.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.Init;
using Assets.Code.MiniGames;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using Assets.Code.UI;
using Assets.modules.puzzle;
using Assets.modules.screen_controller;
using Code.Screens.MiniGames;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Code.Screens.puzzle {
  public class PuzzleSelectionScreenBinding : ScreenBehaviour {
    /// <summary>
    /// Init expects at least one entry here, through toNonEmpty().get.
    /// </summary>
    [SerializeField, NotNull, NonEmpty, FormerlySerializedAs("puzzleButtons")] private PuzzleSelectionButton[] _puzzleButtons;

    [System.Serializable]
    public class MiniGameButtonWithPuzzleSolveScreenRef : MiniGameButtonWithRuntimeSceneRef<PuzzleSolveScreenRef> {
    }

    [System.Serializable]
    private class PuzzleSelectionButton {
      [SerializeField, NotNull] private PuzzleBox _puzzle;
      [SerializeField, NotNull] private RawImage _image;
      [SerializeField, NotNull] private MiniGameButtonWithPuzzleSolveScreenRef _puzzleSolve;

      public PuzzleBox puzzle => _puzzle;
      public RawImage image => _image;
      public MiniGameButtonWithPuzzleSolveScreenRef puzzleSolve => _puzzleSolve;
    }

    /// <summary>
    /// Cache for the puzzleButtons getter: it is built from _puzzleButtons on first access and
    /// reused after that.
    /// </summary>
    MiniGameButtonWithPuzzleSolveScreenRef[] __puzzleButtons;
    public MiniGameButtonWithPuzzleSolveScreenRef[] puzzleButtons {
      get { return __puzzleButtons ?? (__puzzleButtons = _puzzleButtons.Select(psb => psb.puzzleSolve).ToArray()); }
    }

    public sealed class Init : DefaultScreen, GameUsableScreen {
      readonly PuzzleSelectionScreenBinding backing;
      readonly IObserver<ScreenEvent> eventStream;
      readonly MiniGamesScreen.Init.SetupMiniGameLockableButtonFn setupButtonFn;
      readonly LORVARELAnalytics analytics;
      readonly Option<MiniGameWithCoinsReward.MiniGameCoinsParams> maybeCoinsParams;
      /// <summary>
      /// Set when a solve scene load starts and cleared in onEnter.
      /// </summary>
      bool puzzleSolveScreenActive;

      public override Option<IScreenAssociatedScene> associatedScene { get; }
      public override bool useBackground => false;
      public void Dispose() {}
      public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;

      public Init(
        PuzzleSelectionScreenBinding backing, IObserver<ScreenEvent> eventStream, RuntimeSceneRef sceneRef,
        LoadingCoverBinding.Init loading, MiniGamesScreen.Init.SetupMiniGameLockableButtonFn setupButtonFn,
        LORVARELAnalytics analytics, Option<MiniGameWithCoinsReward.MiniGameCoinsParams> maybeCoinsParams
      ) : base(ScreensEnum.MiniGamePuzzle) {
        // The non-empty array supplies the index range for the random free puzzle.
        var puzzleButtons = backing._puzzleButtons.ToImmutableArray().toNonEmpty().get;
        this.backing = backing;
        this.eventStream = eventStream;
        this.setupButtonFn = setupButtonFn;
        this.analytics = analytics;
        this.maybeCoinsParams = maybeCoinsParams;
        associatedScene = new ScreenAssociatedScene(sceneRef).some<IScreenAssociatedScene>();

        foreach (var puzzleButton in backing._puzzleButtons) {
          puzzleButton.image.texture = puzzleButton.puzzle.texture;
        }

        // Randomization

        var rng = Rng.now;
        // The random index in 0..Length-1 is passed as the default for this player preference, so
        // the free puzzle is drawn once and then read back from the stored value.
        var unlockedPuzzleIndex = PrefVal.player.integer(
          "mini-games-unlocked-puzzle-index", rng.nextIntInRange(puzzleButtons.a.indexRange(), ref rng)
        );

        for (var i = 0; i < puzzleButtons.a.Length; i++) {
          // Copy of the loop index so each run closure captures its own index.
          var idx = i;
          var btn = puzzleButtons.a[idx];
          // Every button except the one at the stored index requires a rewarded video.
          setupButtonFn(
            btn.puzzleSolve.button, RxVal.cached(true), btn.puzzleSolve.button.gameObject.asDisposableTracker(),
            requiresRewardedAd: unlockedPuzzleIndex.value != idx, analyticsScreenName: this.analyticsScreenName(),
            run: () => {
              // Ignores further taps while a solve screen load is already under way, so two scenes
              // are never started from this screen at once.
              if (puzzleSolveScreenActive) return;
              puzzleSolveScreenActive = true;
              loadPuzzleSolveScreen(btn, idx, loading);
            }
          );
        }
      }

      /// <summary>
      /// Calls itself from the next button's handler, so solve screens chain without returning to
      /// the selection screen's buttons.
      /// </summary>
      private void loadPuzzleSolveScreen(PuzzleSelectionButton button, int idx, LoadingCoverBinding.Init loading) {
        loading.startedLoading(false, false);
        button.puzzleSolve.sceneRef.load(LoadSceneMode.Additive).onComplete(binding => {
          var init = new PuzzleSolveScreenBinding.Init(
            binding, button.puzzle, button.puzzleSolve.sceneRef, analytics, maybeCoinsParams
          );
          eventStream.push(new ScreenEventChangeToScreen(init));
          loading.finishedLoading();
          // The next button is usable while the coins view is not shown (coinsViewEnabled
          // inverted). It always requires a rewarded ad, and it is tied to the solve screen's
          // tracker.
          setupButtonFn(
            init.nextButton, init.coinsViewEnabled.map(F.invert), init.dt, true,
            this.analyticsScreenName(), () => {
              // Back is pushed first to leave the current solve screen, then the next puzzle
              // loads.
              eventStream.push(ScreenEventBackClicked.default_);
              // Wraps to the start: with 4 puzzles and idx 3, (3 + 1) mod 4 gives 0, so the first
              // puzzle follows the last.
              var nextPuzzleIdx = (idx + 1).modPositive(backing._puzzleButtons.Length);
              if (Log.d.isDebug())
                Log.d.debug(
                  $"Loading next puzzle: current={idx}, next={nextPuzzleIdx}, " +
                  $"total={backing._puzzleButtons.Length}");
              loadPuzzleSolveScreen(backing._puzzleButtons[nextPuzzleIdx], nextPuzzleIdx, loading);
            }
          );
        });
      }

      public override void onEnter() {
        base.onEnter();
        // Clearing the flag on re-entry lets the buttons open a solve screen again after returning
        // here.
        puzzleSolveScreenActive = false;
      }

      public override GameObject gameObject => backing.gameObject;
    }
  }
}
