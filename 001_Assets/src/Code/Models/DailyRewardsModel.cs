using System;
using System.Collections.Immutable;
using System.Linq;
using Assets.Code.GameType;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Models {
  /// <summary>
  /// One reward a calendar day (local time). Claiming on consecutive days grows the streak; a day
  /// without a claim starts it again from day 1.
  /// </summary>
  public class DailyRewardsModel {
    public const string
      LAST_CLAIMED_AT_PREF_KEY = "daily-reward-last-claimed-at",
      STREAK_PREF_KEY = "daily-reward-streak";

    public const int COINS_PER_DAY = 50, MAX_COIN_DAYS = 5, BOX_EVERY_N_DAYS = 5, BOXES_PER_REWARD = 1;

    readonly Fn<DateTime> now;
    readonly PrefVal<Option<DateTime>> lastClaimedAt;
    readonly PrefVal<uint> streak;
    readonly Subject<uint> _rewardClaimed = new Subject<uint>();

    /// <summary>The day number of each claimed reward, 1 for the first day of a streak.</summary>
    public com.beltelor.LORVARELLib.Reactive.IObservable<uint> rewardClaimed => _rewardClaimed;

    public DailyRewardsModel() : this(() => DateTime.Now) {}

    public DailyRewardsModel(Fn<DateTime> now) {
      this.now = now;
      lastClaimedAt = PrefVal.player.custom(
        LAST_CLAIMED_AT_PREF_KEY, F.none<DateTime>(), SerializedRW.opt(SerializedRW.dateTime)
      );
      streak = PrefVal.player.uinteger(STREAK_PREF_KEY, 0);
    }

    /// <summary>
    /// Days claimed in a row, counting today's claim if there was one. It is 0 once a whole day
    /// has passed without a claim, so today's reward is then day 1 again.
    /// </summary>
    public uint streakLength {
      get {
        var yesterday = now().Date.AddDays(-1);
        return lastClaimedAt.value.fold(0u, last => last.Date >= yesterday ? streak.value : 0u);
      }
    }

    public bool rewardAvailable => lastClaimedAt.value.fold(true, last => last.Date < now().Date);

    /// <summary>Now while today's reward is unclaimed, else the next local midnight.</summary>
    public DateTime nextRewardAvailableAt {
      get {
        var current = now();
        return rewardAvailable ? current : current.Date.AddDays(1);
      }
    }

    /// <summary>Records today's claim; a second claim on the same day changes nothing.</summary>
    public void claimReward() {
      if (!rewardAvailable) return;
      var day = streakLength + 1;
      streak.value = day;
      lastClaimedAt.value = now().some();
      _rewardClaimed.push(day);
    }

    /// <summary>
    /// Coins grow by 50 a day up to day 5 (250), and stay there. With the daily car reward on,
    /// every fifth day gives a surprise box instead, whose prize comes from an unlocked world.
    /// </summary>
    public static DailyReward getDailyRewardByDay(
      int day, ImmutableArray<WorldModel> worlds, DailyCarRewardEnabled dailyCarRewardEnabled
    ) {
      var boxDay =
        dailyCarRewardEnabled.value && day > 0 && day % BOX_EVERY_N_DAYS == 0
        && !worlds.IsDefault && worlds.Any(w => w.isUnlocked);
      return new DailyReward(
        boxDay
          ? Either<CoinReward, BoxReward>.Right(new BoxReward(BOXES_PER_REWARD))
          : Either<CoinReward, BoxReward>.Left(new CoinReward(COINS_PER_DAY * Math.Min(Math.Max(day, 1), MAX_COIN_DAYS)))
      );
    }

    public struct CoinReward {
      public readonly int amount;
      public CoinReward(int amount) { this.amount = amount; }
      public override string ToString() => $"{nameof(CoinReward)}({amount})";
    }

    public struct BoxReward {
      public readonly int amount;
      public BoxReward(int amount) { this.amount = amount; }
      public override string ToString() => $"{nameof(BoxReward)}({amount})";
    }

    public struct DailyReward {
      public readonly Either<CoinReward, BoxReward> reward;
      public DailyReward(Either<CoinReward, BoxReward> reward) { this.reward = reward; }
      public override string ToString() => $"{nameof(DailyReward)}({reward})";
    }
  }
}
