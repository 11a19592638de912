namespace Assets.Code.Init {
  /// <summary>Which game the build makes of the shared code; FKRs is the cars game.</summary>
  public enum GameFlavor : byte { FKRs, AdvancedMoto, Moto, taxi, pony }
}
