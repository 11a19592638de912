using Assets.modules.screen_controller;

namespace Assets.Code.Screens.Events {
  /// <summary>Handled by the screen controller as a back click.</summary>
  public sealed class ScreenEventBackClicked : ScreenEvent, IScreenEventBackClicked {
    public static readonly ScreenEventBackClicked default_ = new ScreenEventBackClicked();

    ScreenEventBackClicked() {}

    public override string ToString() => nameof(ScreenEventBackClicked);
  }
}
