using System;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;

namespace Code {
  /// <summary>
  /// Saved facts about the player's history with the game that analytics reports carry. The loader
  /// makes one per launch, and each one counts that launch.
  /// </summary>
  public class GamePrefs {
    public const string LAUNCH_COUNT_PREF_KEY = "game-launch-count", FIRST_LAUNCH_AT_PREF_KEY = "game-first-launch-at";

    readonly PrefVal<uint> _launchCount;
    readonly PrefVal<DateTime> _firstLaunchAt;

    public GamePrefs() {
      _launchCount = PrefVal.player.uinteger(LAUNCH_COUNT_PREF_KEY, 0);
      _firstLaunchAt = PrefVal.player.dateTime(FIRST_LAUNCH_AT_PREF_KEY, DateTime.Now);
      _launchCount.value++;
    }

    /// <summary>1 on the first launch.</summary>
    public IRxVal<uint> launchCount => _launchCount;
    public DateTime firstLaunchAt => _firstLaunchAt.value;
  }
}
