/*
 * Base for mini-game screens that keeps a per-player count of how often this mini-game was
 * started, stored under a key built from the subclass's minigamePrefKey, and reports start and
 * completion analytics events carrying that count. reportStart increments the count before
 * reporting, while reportCompletion only reads it, so a completion carries the same number as the
 * latest start.
 */
using Assets.Code.Init;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Data;

namespace Code.Screens.MiniGames {
  public abstract class MiniGame : DefaultScreen, GameUsableScreen {
    protected readonly DisposableTracker tracker = new DisposableTracker();
    private PrefVal<uint> _playSessionPref;
    private readonly LORVARELAnalytics analytics;

    protected MiniGame(ScreensEnum screenType, LORVARELAnalytics analytics) : base(screenType, null) {
      this.analytics = analytics;
    }

    public abstract Option<IScreenWithCoinsView> asScreenWithCoinsView { get; }

    protected abstract string minigamePrefKey { get; }

    /// <summary>
    /// Created on first use and cached, so minigamePrefKey is first read at the first report rather
    /// than in the constructor.
    /// </summary>
    protected PrefVal<uint> playSessionPref() =>
      _playSessionPref ??
      (_playSessionPref = PrefVal.player.uinteger($"minigame-playcount-{minigamePrefKey}", 0));

    protected void reportStart(AE_MiniGameStart event_ = null) {
      var playCountPref = playSessionPref();
      // A stored count of 4 becomes 5, and the start event carries 5.
      playCountPref.value += 1;
      analytics.report(event_ ?? new AE_MiniGameStart(minigamePrefKey, playSessionPref().value));
    }

    protected void reportCompletion(AE_MiniGameComplete event_ = null) {
      analytics.report(event_ ?? new AE_MiniGameComplete(minigamePrefKey, playSessionPref().value));
    }

    public void Dispose() => tracker.Dispose();
  }
}
