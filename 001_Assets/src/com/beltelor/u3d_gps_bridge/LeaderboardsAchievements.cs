/*
 * Serializable bundle of the sign-in button binding, the leaderboard and achievement bindings, and
 * the achievement and leaderboard data, with one validation pass that checks them together.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Experience;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.u3d_gps_bridge {
  [Serializable]
  public class LeaderboardsAchievements {
    [SerializeField, NotNull] GpsSignInButtonBinding _signInButtonBinding;
    [SerializeField, NotNull] LeaderboardsAchievementsBinding _binding;
    [SerializeField, NotNull] Achievements _achievements;
    [SerializeField] Leaderboards _leaderboards;

    /// <summary>
    /// Binding errors are checked against both data sets, then achievement errors against the
    /// worlds and optional level-up module, and every message is rebuilt so it refers to
    /// containingComponent, letting the editor point at the owning object.
    /// </summary>
    public IEnumerable<ErrorMsg> validate(
      ImmutableList<WorldBinding> worldBindings,
      Option<LevelUpModule> levelUpModuleOpt, Object containingComponent
    ) =>
      binding.validate(_achievements, _leaderboards)
      .Concat(achievements.validate(worldBindings, levelUpModuleOpt))
      .Select(error => new ErrorMsg(error.s, containingComponent));

    public GpsSignInButtonBinding signInButtonBinding { get { return _signInButtonBinding; } }

    public LeaderboardsAchievementsBinding binding { get { return _binding; } }

    public Achievements achievements { get { return _achievements; } }
    public Leaderboards leaderboards { get { return _leaderboards; } }
  }

  /// <summary>
  /// Non-generic subclass over this bundle, built from an Option, giving an optional
  /// LeaderboardsAchievements a concrete serializable type.
  /// </summary>
  [Serializable]
  public class LeaderboardsAchievementsOption : UnityOption<LeaderboardsAchievements> {
    public LeaderboardsAchievementsOption(Option<LeaderboardsAchievements> value) : base(value) { }
  }
}
