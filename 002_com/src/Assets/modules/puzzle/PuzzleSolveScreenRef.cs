using System;
using Assets.Code.Screens.puzzle;
using com.beltelor.LORVARELLib.Data;

namespace Assets.modules.puzzle {
  /// <summary>The scene where a puzzle is solved.</summary>
  [Serializable]
  public class PuzzleSolveScreenRef : RuntimeSceneRefWithComponent<PuzzleSolveScreenBinding> {}
}
