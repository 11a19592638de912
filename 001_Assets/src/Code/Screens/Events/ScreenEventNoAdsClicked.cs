namespace Assets.Code.Screens.Events {
  /// <summary>The player clicked the button that removes the ads.</summary>
  public sealed class ScreenEventNoAdsClicked : ScreenEvent {
    public static readonly ScreenEventNoAdsClicked instance = new ScreenEventNoAdsClicked();

    ScreenEventNoAdsClicked() {}

    public override string ToString() => nameof(ScreenEventNoAdsClicked);
  }
}
