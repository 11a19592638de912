/*
 * Holds one shared about-click event; the private constructor makes instance the only object of
 * this type.
 */
namespace Assets.Code.Screens.Events {
  /// <summary>The player clicked the about button.</summary>
  public sealed class ScreenEventAboutButtonClick : ScreenEvent {
    public static readonly ScreenEventAboutButtonClick instance = new ScreenEventAboutButtonClick();

    ScreenEventAboutButtonClick() {}

    public override string ToString() => nameof(ScreenEventAboutButtonClick);
  }
}
