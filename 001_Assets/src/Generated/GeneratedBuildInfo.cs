/// <summary>What the build knows about itself, written when the game is built.</summary>
public static partial class GeneratedBuildInfo {
  /// <summary>A scene with nothing in it, in the build's scene list.</summary>
  public const string emptyScene = "Empty";
}
