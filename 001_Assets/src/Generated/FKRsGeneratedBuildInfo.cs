using Assets.Code.Init;

/// <summary>The flavor of the game that the build makes, written when the game is built.</summary>
public static class FKRsGeneratedBuildInfo {
  public const GameFlavor flavor = GameFlavor.FKRs;
}
