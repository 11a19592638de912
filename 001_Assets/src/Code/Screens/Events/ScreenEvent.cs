namespace Assets.Code.Screens.Events {
  /// <summary>
  /// What a screen asks for: the screen controller takes back clicks and screen changes, the game
  /// reacts to the others.
  /// </summary>
  public abstract class ScreenEvent {}
}
