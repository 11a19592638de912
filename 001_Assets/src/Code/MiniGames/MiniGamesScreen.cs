using Assets.Code.Screens;

namespace Assets.Code.MiniGames {
  /// <summary>
  /// The screen that lists the mini games, whose prefab the mini games data holds. Nothing in the
  /// build reads a member of it yet, so it holds none.
  /// </summary>
  public class MiniGamesScreen : ScreenBehaviour {}
}
