namespace Assets.Code.GamePlugins {
  /// <summary>The dirt that a world splashes on the screen.</summary>
  [System.Serializable]
  public class ScreenDirtData {}
}
