using System;
using com.beltelor.ObroVia.u3d_gps_bridge;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  /// <summary>An achievement that the player gets on reaching an experience level, set in the inspector.</summary>
  [Serializable]
  public struct ExpLevelAchievement {
    [SerializeField] int _level;
    [SerializeField] AchievementId _gpsId;

    /// <summary>The player level as shown, counted from 1.</summary>
    public int level => _level;
    public AchievementId gpsId => _gpsId;
  }
}
