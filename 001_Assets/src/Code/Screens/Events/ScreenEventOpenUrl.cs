namespace Assets.Code.Screens.Events {
  /// <summary>A link clicked on the screen named <see cref="screenName"/>.</summary>
  public sealed class ScreenEventOpenUrl : ScreenEvent {
    public readonly string url, screenName;

    public ScreenEventOpenUrl(string url, string screenName) {
      this.url = url;
      this.screenName = screenName;
    }

    public override string ToString() => $"{nameof(ScreenEventOpenUrl)}({url}, {screenName})";
  }
}
