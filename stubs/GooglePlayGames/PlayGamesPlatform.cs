// Stand-in for the Google Play Games plugin: there is no Play Games service here, so sign-in
// fails, nothing is reported to leaderboards or achievements, and no Play Games screen opens.
using System;

namespace GooglePlayGames {
  public class PlayGamesPlatform {
    public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

    public static PlayGamesPlatform Activate() => Instance;

    public bool IsAuthenticated() => false;

    public void Authenticate(Action<bool> callback, bool silent) => callback(false);

    public void SignOut() {}

    public void ReportScore(long score, string board, Action<bool> callback) => callback(false);

    public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(false);

    public void ShowLeaderboardUI(string leaderboardId) {}

    public void ShowAchievementsUI() {}
  }
}
