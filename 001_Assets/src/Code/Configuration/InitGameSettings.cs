namespace Assets.Code.Configuration {
  public sealed class InitGameSettings {
    public readonly uint minLevel, minWorld;
    /// <summary>
    /// The level load at which the framework's ads start; 0 starts them while the game loads.
    /// </summary>
    public readonly uint initLORVARELAdsAtNthLevelLoad;

    public InitGameSettings(uint minLevel, uint minWorld, uint initLORVARELAdsAtNthLevelLoad = 0) {
      this.minLevel = minLevel;
      this.minWorld = minWorld;
      this.initLORVARELAdsAtNthLevelLoad = initLORVARELAdsAtNthLevelLoad;
    }

    public override string ToString() =>
      $"{nameof(InitGameSettings)}({nameof(minLevel)}: {minLevel}, {nameof(minWorld)}: {minWorld}, " +
      $"{nameof(initLORVARELAdsAtNthLevelLoad)}: {initLORVARELAdsAtNthLevelLoad})";
  }
}
