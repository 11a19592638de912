namespace Assets.Code.Screens.Events {
  /// <summary>The player clicked the button that buys the experience boost.</summary>
  public sealed class ScreenEventBuyExpBoostClicked : ScreenEvent {
    public static readonly ScreenEventBuyExpBoostClicked instance = new ScreenEventBuyExpBoostClicked();

    ScreenEventBuyExpBoostClicked() {}

    public override string ToString() => nameof(ScreenEventBuyExpBoostClicked);
  }
}
