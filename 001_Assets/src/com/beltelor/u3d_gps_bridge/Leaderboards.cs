using System;
using com.beltelor.ObroVia.u3d_gps_bridge;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  /// <summary>The game's Google Play Games leaderboards; a leaderboard whose id is not set is not used.</summary>
  [Serializable]
  public class Leaderboards {
    [SerializeField] LeaderboardIdOption _maxCoinsId = new LeaderboardIdOption();
    [SerializeField] LeaderboardIdOption _totalCoinsOverLifetimeId = new LeaderboardIdOption();

    /// <summary>The most coins that the player has held.</summary>
    public LeaderboardIdOption maxCoinsId => _maxCoinsId;
    /// <summary>All the coins that the player has earned.</summary>
    public LeaderboardIdOption totalCoinsOverLifetimeId => _totalCoinsOverLifetimeId;
  }
}
