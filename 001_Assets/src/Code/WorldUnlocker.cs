/*
 * Rotates a timed unlock through the worlds once a week, keeping the unlocked index and its expiry
 * date in player prefs. Once the stored date is today or earlier, unlockWorldIfNeeded moves to the
 * next index, sets the expiry to the coming Friday and unlocks that world until then.
 * needNotification returns that expiry together with the world the next rotation would pick, but
 * only if that world is still locked.
 */
using System;
using System.Collections.Immutable;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code
{
  public static class WorldUnlocker
  {
    static readonly PrefVal<int> unlockedWorldIdx = PrefVal.player.integer("unlocked-world-idx", 0);
    /// <summary>
    /// Defaults to today's date, so the first check passes and unlocks a world.
    /// </summary>
    static readonly PrefVal<DateTime> worldUnlockedTill = 
      PrefVal.player.dateTime("world-unlocked-till", DateTime.Now.Date);
    const DayOfWeek CHANGE_ON_WEEKDAY = DayOfWeek.Friday;

    public static void unlockWorldIfNeeded(ImmutableArray<WorldModel> wModels) {
      if (worldUnlockedTill.value <= DateTime.Now.Date) {
        foreach (var idx in nextWorldIdx(wModels)) {
          worldUnlockedTill.value = getNextDayOfTheWeek(CHANGE_ON_WEEKDAY);
          unlockedWorldIdx.value = idx;
          wModels[unlockedWorldIdx.value].unlockTimed(worldUnlockedTill.value);
        }
      }
    }

    static Option<int> nextWorldIdx(ImmutableArray<WorldModel> wModels) => 
      nextWorldIdx(unlockedWorldIdx.value, wModels.Length);

    /// <summary>
    /// Index 0 is never returned. With 5 worlds, index 4 gives 5 % 5 = 0, which is raised to 1, and
    /// index 1 gives 2. With 2 or fewer worlds it returns None.
    /// </summary>
    public static Option<int> nextWorldIdx(int currentUnlockedWorldIdx, int worldCount) =>
      // Cannot make this algorithm work with less than 3 worlds since last and first
      // collide with world 0.
      worldCount <= 2
      ? Option<int>.None
      : Math.Max(1, (currentUnlockedWorldIdx + 1) % worldCount).some();

    public static Option<Tpl<DateTime, WorldModel>> needNotification(ImmutableArray<WorldModel> wModels) =>
      nextWorldIdx(wModels).flatMap(idx => wModels.get(idx))
        .filter(wm => !wm.isUnlocked)
        .map(wm => F.t(worldUnlockedTill.value, wm));

    static DateTime getNextDayOfTheWeek(DayOfWeek day) {
      var dt = DateTime.Now.Date;
      // With Friday as day 5: on a Wednesday (3) this gives (5 - 3 + 7) % 7 = 2; on a Friday it
      // gives 0, which becomes 7, a full week ahead.
      var daysUntil = ((int) day - (int) dt.DayOfWeek + 7) % 7;
      return dt.AddDays(daysUntil == 0 ? 7 : daysUntil);
    }
  }
}
