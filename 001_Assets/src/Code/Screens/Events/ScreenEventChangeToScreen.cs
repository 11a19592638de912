/*
 * Carries the screen to switch to; through IScreenEventChangeToScreen the screen controller acts
 * on it, and ToString includes the target screen.
 */
using Assets.modules.screen_controller;

namespace Assets.Code.Screens.Events {
  /// <summary>Makes the screen controller show <see cref="screen"/>.</summary>
  public sealed class ScreenEventChangeToScreen : ScreenEvent, IScreenEventChangeToScreen<GameUsableScreen> {
    public GameUsableScreen screen { get; }

    public ScreenEventChangeToScreen(GameUsableScreen screen) { this.screen = screen; }

    public override string ToString() => $"{nameof(ScreenEventChangeToScreen)}({screen})";
  }
}
