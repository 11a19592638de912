/*
 * Adds a constructor to MiniGameCoinsParams that sets both of its fields from its arguments.
 */
namespace Code.Screens.MiniGames {
  public abstract partial class MiniGameWithCoinsReward {
    public partial struct MiniGameCoinsParams {
      public MiniGameCoinsParams(Assets.Code.Currency.VirtualCoinsModule.Init gameCoins, int coinsForWinning) {
        this.gameCoins = gameCoins;
        this.coinsForWinning = coinsForWinning;
      }
    }
  }
}
