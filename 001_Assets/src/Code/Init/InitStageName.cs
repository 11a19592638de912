namespace Assets.Code.Init {
  /// <summary>
  /// The stages of the start after the main scene is loaded, in the order they run; the loader's
  /// progress bar moves one step at the start of each.
  /// </summary>
  public enum InitStageName : byte {
    MiscInit,
    InitObroVia,
    ModelsInit,
    LORVARELAdsInit,
    AdsInit,
    ScreensInit,
    PurchasesInit
  }
}
