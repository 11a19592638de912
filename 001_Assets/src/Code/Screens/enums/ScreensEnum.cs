namespace Assets.Code.Screens.enums {
  /// <summary>Names the game's screens, for config keys and screen events.</summary>
  public enum ScreensEnum {
    Start, Settings, WorldSelect, CarSelect, Play, LevelFinished, Shop, MoneyController, DailyReward,
    WeaponsUpgrade, MiniGameBalloonPopping, MiniGameColoring, MiniGameColoringBook, MiniGameMatchShapes,
    MiniGameMemory, MiniGamePuzzle, PuzzleSolve, PonyCustomize, About, MiniGames
  }
}
