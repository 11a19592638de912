/*
 * Decides from the configured button type where the mini-games button appears.
 */
namespace Assets.Code.MiniGames {
  public static class MiniGamesCfgExts
  {
    /// <summary>
    /// True for StartScreenSmall and StartScreenSmallAndWorldSelect.
    /// </summary>
    public static bool showStartScreenSmallButton(this MiniGamesCfg.MiniGamesButtonType miniGamesButtonType) =>
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenSmall ||
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenSmallAndWorldSelect;
    
    /// <summary>
    /// True for StartScreenLarge and StartScreenLargeAndWorldSelect; WorldSelectOnly passes neither
    /// start-screen check.
    /// </summary>
    public static bool showStartScreenLargeButton(this MiniGamesCfg.MiniGamesButtonType miniGamesButtonType) =>
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenLarge ||
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenLargeAndWorldSelect;
    
    /// <summary>
    /// False only for StartScreenSmall and StartScreenLarge, the two start-screen-only types.
    /// </summary>
    public static bool showInWorldSelect(this MiniGamesCfg.MiniGamesButtonType miniGamesButtonType) =>
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenSmallAndWorldSelect ||
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.StartScreenLargeAndWorldSelect ||
      miniGamesButtonType == MiniGamesCfg.MiniGamesButtonType.WorldSelectOnly;
  }
}
