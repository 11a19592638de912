using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using GooglePlayGames;

namespace com.beltelor.ObroVia.u3d_gps_bridge {
  /// <summary>Google Play Games: sign-in, leaderboard scores and achievements.</summary>
  public interface IGpsBinding {
    IRxVal<bool> signedIn { get; }
    /// <summary>The result of each sign-in attempt: true when the player is signed in.</summary>
    IObservable<bool> onSignIn { get; }
    /// <summary>Signs in with the Play Games dialog.</summary>
    void signIn();
    /// <summary>Reports only while signed in.</summary>
    void submitScore(LeaderboardId leaderboardId, float score);
    void submitAchievement(AchievementId achievementId);
    /// <summary>Opens the Play Games screen of the leaderboard; only while signed in.</summary>
    void showLeaderboard(LeaderboardId leaderboardId);
    /// <summary>Opens the Play Games screen of the game's achievements; only while signed in.</summary>
    void showAchievements();
  }

  /// <summary>
  /// Signs in without a dialog at launch if the game wants it; the very first launch may show the
  /// dialog instead, and once the player has seen it, later launches sign in without it.
  /// </summary>
  public sealed class GpsBinding : IGpsBinding {
    static readonly PrefVal<bool> interactiveSignInDone = PrefVal.player.boolean("gps-interactive-sign-in-done", false);

    readonly IRxRef<bool> _signedIn = RxRef.a(false);
    readonly Subject<bool> _onSignIn = new Subject<bool>();

    public IRxVal<bool> signedIn => _signedIn;
    public IObservable<bool> onSignIn => _onSignIn;

    GpsBinding() { PlayGamesPlatform.Activate(); }

    public static IGpsBinding create(bool onLaunchTryToSignInAutomatically, bool firstTimeSignInInteractively) {
      var binding = new GpsBinding();
      if (firstTimeSignInInteractively && !interactiveSignInDone.value) binding.signIn();
      else if (onLaunchTryToSignInAutomatically) binding.authenticate(silent: true);
      return binding;
    }

    void authenticate(bool silent) =>
      PlayGamesPlatform.Instance.Authenticate(success => {
        if (!silent) interactiveSignInDone.value = true;
        if (Log.d.isInfo()) Log.d.info($"Google Play Games sign-in ({(silent ? "silent" : "with dialog")}): {success}");
        _signedIn.value = success;
        _onSignIn.push(success);
      }, silent);

    public void signIn() => authenticate(silent: false);

    public void submitScore(LeaderboardId leaderboardId, float score) {
      if (!_signedIn.value) return;
      PlayGamesPlatform.Instance.ReportScore((long) score, leaderboardId.value, ok => {
        if (!ok && Log.d.isWarn()) Log.d.warn($"Score {score} not reported to {leaderboardId}");
      });
    }

    public void submitAchievement(AchievementId achievementId) {
      if (!_signedIn.value) return;
      PlayGamesPlatform.Instance.ReportProgress(achievementId.value, 100, ok => {
        if (!ok && Log.d.isWarn()) Log.d.warn($"Achievement {achievementId} not reported");
      });
    }

    public void showLeaderboard(LeaderboardId leaderboardId) {
      if (_signedIn.value) PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardId.value);
    }

    public void showAchievements() {
      if (_signedIn.value) PlayGamesPlatform.Instance.ShowAchievementsUI();
    }
  }
}
