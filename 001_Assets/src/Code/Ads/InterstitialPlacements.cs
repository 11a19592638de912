/*
 * Fixed interstitial ad placements, each wrapping one placement name string, shared as static
 * instances for the ad network code.
 */
using com.beltelor.ObroVia.AdNetworks;

namespace Assets.Code.Ads {
  public static class InterstitialPlacements {
    public static readonly InterstitialPlacement GAME_EXIT = new InterstitialPlacement("Game_Exit");
    public static readonly InterstitialPlacement LEVEL_FINISH = new InterstitialPlacement("Result_Screen");
    public static readonly InterstitialPlacement STORE_EXIT = new InterstitialPlacement("Store_Exit");
  }
}
