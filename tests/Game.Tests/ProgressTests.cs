/*
 * Checks progress rules: which world the weekly unlock picks, how a world is unlocked until Friday
 * and announced, how experience crosses level thresholds, and how the settings toggles store their
 * values. The second namespace block checks the daily reward streak against a clock the case moves
 * by hand. WorldModel, CurrencyModel and DailyRewardsModel read stored values, so new instances
 * see what earlier calls stored.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Init;
using Assets.Code.Experience;
using Assets.Code.Models;
using Assets.modules.module_sounds;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class ProgressTests {
    public ProgressTests() => PlayerLoop.reset();

    /// <summary>
    /// A world over a new binding with only its prefix set, locked unless asked otherwise.
    /// </summary>
    static WorldModel world(string prefix, bool unlockedByDefault = false) =>
      new WorldModel(
        ScriptableObject.CreateInstance<WorldBinding>().with("_prefix", prefix), unlockedByDefault, RxVal.cached(false)
      );

    [Theory]
    [InlineData(0, 2, -1)]
    [InlineData(0, 4, 1)]
    [InlineData(1, 4, 2)]
    [InlineData(3, 4, 1)]
    public void theWeeklyWorldSkipsTheFirstWorld(int current, int count, int expected) {
      // The cases show the wrap. After the last of four worlds it goes to 1 rather than 0, from 0
      // or 1 it steps forward, and with only two worlds it gives none.
      var next = WorldUnlocker.nextWorldIdx(current, count);
      Assert.Equal(expected, next.getOrElse(-1));
    }

    [Fact]
    public void oneWorldIsUnlockedUntilNextFridayAndTheNextOneIsAnnounced() {
      var worlds = new[] { world("w0", true), world("w1"), world("w2"), world("w3") }.ToImmutableArray();
      WorldUnlocker.unlockWorldIfNeeded(worlds);
      // Skipping the default-unlocked first world, exactly one other world must be unlocked. Its
      // unlock must end on a Friday one to seven days away.
      var unlocked = worlds.Where(w => w.isUnlocked).Skip(1).Single();
      var until = unlocked.unlockedUntil.get;
      Assert.Equal(DayOfWeek.Friday, until.DayOfWeek);
      Assert.InRange((until - DateTime.Now.Date).TotalDays, 1, 7);

      // A second call while that unlock is running unlocks no further world.
      WorldUnlocker.unlockWorldIfNeeded(worlds);
      Assert.Equal(2, worlds.Count(w => w.isUnlocked));

      // The announcement pairs the unlock's end with a world that is still locked. Once that world
      // is unlocked permanently, nothing is announced.
      var announced = WorldUnlocker.needNotification(worlds).get;
      Assert.Equal(until, announced._1);
      Assert.False(announced._2.isUnlocked);
      announced._2.unlockPermanently();
      Assert.True(WorldUnlocker.needNotification(worlds).isNone);
    }

    [Fact]
    public void experienceFillsLevelsByTheirThresholdsAndStopsAtTheTop() {
      PlayerPrefs.SetInt("current-experience", 300);
      var exp = ScriptableObject.CreateInstance<ExperienceModule>().with("_playerLevelExp", new uint[] { 500, 1000 });
      var module = ScriptableObject.CreateInstance<LevelUpModule>()
        .with("_experienceModule", exp)
        .with("_experienceBinding", Placeholders.create<ExperienceBinding>());
      var levels = new LevelUpModule.Init(module, new GameObject("ui").transform);

      // 300 + 1000 = 1300 passes the 500 threshold, giving level 1 with 800 left.
      levels.addExperience(1000);
      Assert.Equal(1, new CurrencyModel("player-level").value);
      Assert.Equal(800, new CurrencyModel("current-experience").value);

      // 800 + 5000 = 5800 passes 1000, giving level 2 with 4800 kept, since there is no further
      // threshold to spend it on.
      levels.addExperience(5000);
      Assert.Equal(2, new CurrencyModel("player-level").value);
      Assert.Equal(4800, new CurrencyModel("current-experience").value);
      // The level view changes only as the loop runs, and then reads 3 against stored level 2.
      PlayerLoop.runFor(10);
      Assert.Equal(3, levels.playerLevelView.value);
    }

    [Fact]
    public void theSettingsTogglesFlipTheMusicAndTheRemindersAndKeepThem() {
      // Both start on so the taps can turn them off.
      AudioSettings.musicEnabled.value = Settings.localNotificationsEnabled.value = true;
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var tap in new[] { "_checkMark", "_continueButton", "collect", "_settingsButtonPrefab(Clone)", "music", "notificationToggle", "tilt", "touch" })
        player.click(tap);
      Assert.Contains("[music]\n[sound]\n  whenEnabled: on\n[tilt]\n[touch]\n  whenEnabled: on\n[notificationToggle]\n", player.screen());
      // Each default of 1 makes a missing key fail, so every value must have been written as 0.
      Assert.Equal(0, PlayerPrefs.GetInt("accelerometer-controls", 1));
      Assert.Equal(0, PlayerPrefs.GetInt("music-enabled", 1));
      Assert.Equal(0, PlayerPrefs.GetInt("local-notifications-enabled", 1));
    }
  }
}

namespace Game.Tests {
  public class DailyRewardTests {
    public DailyRewardTests() => PlayerLoop.reset();

    [Fact]
    public void aRewardCanBeClaimedOnceADayAndAMissedDayRestartsTheStreak() {
      var now = new DateTime(2026, 12, 14, 18, 0, 0);
      // The model reads the time through this lambda, so moving now below moves the model's clock.
      var daily = new DailyRewardsModel(() => now);
      Assert.True(daily.rewardAvailable);
      Assert.Equal(0u, daily.streakLength);
      daily.claimReward();
      // A second claim on the same day adds nothing, and the next reward waits until the following
      // midnight.
      daily.claimReward();
      Assert.False(daily.rewardAvailable);
      Assert.Equal(1u, daily.streakLength);
      Assert.Equal(new DateTime(2026, 12, 15), daily.nextRewardAvailableAt);

      now = now.AddDays(1);
      // A new model sees the claim, so the claim is stored.
      Assert.True(new DailyRewardsModel(() => now).rewardAvailable);
      daily.claimReward();
      Assert.Equal(2u, daily.streakLength);

      // Three days after the first claim a day has been missed, and the streak reads 0 before any
      // new claim.
      now = now.AddDays(2);
      Assert.Equal(0u, daily.streakLength);
    }
  }
}
