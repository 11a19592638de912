namespace Assets.Code.Configuration {
  /// <summary>How the world select screen lays out the worlds; the config may leave it to the game.</summary>
  public enum WorldsDisplayMode : byte {}
}
