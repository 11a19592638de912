/*
 * Checks the panel's setup against the configured achievements and leaderboards, and wires its
 * buttons when Init is built: the achievements button and each set leaderboard button report an
 * analytics event, then open the matching Google Play Games view, and close hides the panel. The
 * shown state lives in both the game object and isActive, and setActive changes both.
 */
using System.Collections.Generic;
using Assets.Code.Init;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.u3d_gps_bridge;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  /// <summary>
  /// A panel with buttons that open the Google Play Games achievements and leaderboards, and one
  /// that closes it.
  /// </summary>
  public class LeaderboardsAchievementsBinding : MonoBehaviour {
    /// <summary>
    /// Init subscribes to all four and shows or hides the two leaderboard buttons by whether their
    /// ids are set.
    /// </summary>
    [SerializeField, NotNull] UIClickForwarder _achievements;
    [SerializeField, NotNull] UIClickForwarder _leaderboardMaxCoins;
    [SerializeField, NotNull] UIClickForwarder _leaderboardTotalCoins;
    [SerializeField, NotNull] UIClickForwarder _close;

    /// <summary>
    /// The achievements button is always shown, so there must be achievements to see; a set
    /// leaderboard id must not be blank.
    /// </summary>
    public IEnumerable<ErrorMsg> validate(Achievements achievements, Leaderboards leaderboards) {
      // isEmpty holds only when both the world and level achievement arrays are empty.
      if (achievements.isEmpty)
        yield return new ErrorMsg($"{nameof(LeaderboardsAchievementsBinding)}: the achievements button is shown, but no achievements are set");
      // The loop body runs only when the id option holds a value, so an unset leaderboard gives no
      // error and only a set, blank id does.
      foreach (var id in leaderboards.maxCoinsId.value)
        if (string.IsNullOrEmpty(id.value))
          yield return new ErrorMsg($"{nameof(LeaderboardsAchievementsBinding)}: the max coins leaderboard id is blank");
      foreach (var id in leaderboards.totalCoinsOverLifetimeId.value)
        if (string.IsNullOrEmpty(id.value))
          yield return new ErrorMsg($"{nameof(LeaderboardsAchievementsBinding)}: the total coins leaderboard id is blank");
    }

    /// <summary>
    /// The panel starts hidden. A leaderboard button shows only when its leaderboard id is set.
    /// </summary>
    public class Init {
      readonly LeaderboardsAchievementsBinding backing;
      readonly IRxRef<bool> _isActive = RxRef.a(false);
      public IRxVal<bool> isActive => _isActive;

      public Init(
        LeaderboardsAchievementsBinding backing, Leaderboards leaderboards, IGpsBinding gpsBinding,
        LORVARELAnalytics analytics
      ) {
        this.backing = backing;
        setActive(false);

        backing._achievements.onClick.subscribe(backing.gameObject, _ => {
          analytics.report(new AE_MainMenu(AE_MainMenu.Button.Achievements));
          gpsBinding.showAchievements();
        });
        // A button whose id is unset is hidden and gets no click handler; for a set id, the click
        // closure captures that id.
        void leaderboardButton(UIClickForwarder button, Option<LeaderboardId> idOpt, AE_MainMenu.Button analyticsButton) {
          button.gameObject.SetActive(idOpt.isSome);
          foreach (var id in idOpt)
            button.onClick.subscribe(backing.gameObject, _ => {
              analytics.report(new AE_MainMenu(analyticsButton));
              gpsBinding.showLeaderboard(id);
            });
        }
        leaderboardButton(backing._leaderboardMaxCoins, leaderboards.maxCoinsId.value, AE_MainMenu.Button.LeaderboardMaxCoins);
        leaderboardButton(backing._leaderboardTotalCoins, leaderboards.totalCoinsOverLifetimeId.value, AE_MainMenu.Button.LeaderboardTotalCoins);
        backing._close.onClick.subscribe(backing.gameObject, _ => setActive(false));
      }

      /// <summary>
      /// Sets the game object's active state, then stores the same value in isActive; nothing in
      /// this class shows the panel, so callers pass true here.
      /// </summary>
      public void setActive(bool active) {
        backing.gameObject.SetActive(active);
        _isActive.value = active;
      }
    }
  }
}
