namespace Assets.modules.screen_controller {
  /// <summary>A screen event that the screen controller takes as a back click.</summary>
  public interface IScreenEventBackClicked {}

  /// <summary>A screen event that makes the screen controller show <see cref="screen"/>.</summary>
  public interface IScreenEventChangeToScreen<out Screen> {
    Screen screen { get; }
  }
}
