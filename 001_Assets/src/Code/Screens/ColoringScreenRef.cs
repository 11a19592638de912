using System;
using com.beltelor.LORVARELLib.Data;

namespace Assets.Code.Screens {
  /// <summary>The scene of a coloring book's page.</summary>
  [Serializable]
  public class ColoringScreenRef : RuntimeSceneRefWithComponent<ColoringScreenBinding> {}
}
