namespace Assets.Code.Screens.Events {
  /// <summary>The player wants something that costs more premium currency than they have.</summary>
  public sealed class ScreenEventNeedMorePremiumCurrency : ScreenEvent {
    public static readonly ScreenEventNeedMorePremiumCurrency instance = new ScreenEventNeedMorePremiumCurrency();

    ScreenEventNeedMorePremiumCurrency() {}

    public override string ToString() => nameof(ScreenEventNeedMorePremiumCurrency);
  }
}
