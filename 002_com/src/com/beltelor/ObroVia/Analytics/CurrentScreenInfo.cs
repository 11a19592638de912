using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.ObroVia.Analytics {
  /// <summary>What the player is looking at, as analytics reports it: the screen and, when one is open on it, the part of it.</summary>
  public sealed class CurrentScreenInfo {
    public readonly string screenName;
    public readonly Option<string> subScreenName;

    public CurrentScreenInfo(string screenName, Option<string> subScreenName) {
      this.screenName = screenName;
      this.subScreenName = subScreenName;
    }

    public override string ToString() => $"{nameof(CurrentScreenInfo)}({screenName}, {subScreenName})";
  }
}
