using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Assets.Code;
using Assets.Code.Experience;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.u3d_gps_bridge {
  /// <summary>The game's Google Play Games achievements, set in the inspector.</summary>
  [Serializable]
  public class Achievements {
    [SerializeField] WorldAchievement[] _worlds = new WorldAchievement[0];
    [SerializeField] ExpLevelAchievement[] _expLevelReached = new ExpLevelAchievement[0];

    public IEnumerable<ExpLevelAchievement> expLevelReached => _expLevelReached;

    public bool isEmpty => _worlds.Length == 0 && _expLevelReached.Length == 0;

    /// <summary>
    /// Every achievement needs an id; a world achievement needs one of the game's worlds, and a
    /// level achievement a level up module and a level of at least 1.
    /// </summary>
    public IEnumerable<ErrorMsg> validate(
      ImmutableList<WorldBinding> worldBindings, Option<LevelUpModule> levelUpModuleOpt
    ) {
      foreach (var world in _worlds) {
        if (string.IsNullOrEmpty(world.gpsId.value))
          yield return new ErrorMsg($"{nameof(Achievements)}: the achievement of world {world.world} has no id");
        if (!world.world)
          yield return new ErrorMsg($"{nameof(Achievements)}: {world.gpsId} has no world");
        else if (!worldBindings.Contains(world.world))
          yield return new ErrorMsg($"{nameof(Achievements)}: {world.gpsId} is for {world.world}, which is not one of the game's worlds");
      }
      if (_expLevelReached.Length > 0 && levelUpModuleOpt.isNone)
        yield return new ErrorMsg($"{nameof(Achievements)}: experience level achievements are set, but the game has no level up module");
      foreach (var exp in _expLevelReached) {
        if (string.IsNullOrEmpty(exp.gpsId.value))
          yield return new ErrorMsg($"{nameof(Achievements)}: the achievement of level {exp.level} has no id");
        if (exp.level < 1)
          yield return new ErrorMsg($"{nameof(Achievements)}: {exp.gpsId} is for level {exp.level}, but levels start at 1");
      }
    }
  }
}
