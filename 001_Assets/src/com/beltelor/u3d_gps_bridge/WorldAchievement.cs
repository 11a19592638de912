/*
 * Serializable Unity pair of a WorldBinding and an AchievementId, read-only in code and filled by
 * Unity serialization.
 */
using System;
using Assets.Code;
using com.beltelor.ObroVia.u3d_gps_bridge;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  [Serializable]
  public struct WorldAchievement {
    /// <summary>
    /// NotNull is only a JetBrains analysis hint and adds no runtime check.
    /// </summary>
    [SerializeField, NotNull] private WorldBinding _world;
    [SerializeField] private AchievementId _gpsId;

    public WorldBinding world => _world;
    public AchievementId gpsId => _gpsId;
  }
}
