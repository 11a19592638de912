namespace Assets.Code.Screens.Events {
  /// <summary>Back was clicked on the start screen, with nothing open on it to close.</summary>
  public sealed class StartScreenBack : ScreenEvent {
    public static readonly StartScreenBack instance = new StartScreenBack();

    StartScreenBack() {}

    public override string ToString() => nameof(StartScreenBack);
  }
}
