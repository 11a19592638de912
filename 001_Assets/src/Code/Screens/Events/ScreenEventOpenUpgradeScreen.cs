namespace Assets.Code.Screens.Events {
  /// <summary>The player asks for the weapon upgrade screen.</summary>
  public sealed class ScreenEventOpenUpgradeScreen : ScreenEvent {
    public static readonly ScreenEventOpenUpgradeScreen instance = new ScreenEventOpenUpgradeScreen();

    ScreenEventOpenUpgradeScreen() {}

    public override string ToString() => nameof(ScreenEventOpenUpgradeScreen);
  }
}
