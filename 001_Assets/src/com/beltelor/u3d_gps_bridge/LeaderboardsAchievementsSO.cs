/*
 * A ScriptableObject asset that holds one leaderboards/achievements option set in the inspector
 * and exposes it through a read-only property.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
	public class LeaderboardsAchievementsSO : ScriptableObject {
		[SerializeField, NotNull] LeaderboardsAchievementsOption
			_leaderboardsAchievementsOpt = default;
		
		public LeaderboardsAchievementsOption leaderboardsAchievementsOpt
			=> _leaderboardsAchievementsOpt;
	}
}
