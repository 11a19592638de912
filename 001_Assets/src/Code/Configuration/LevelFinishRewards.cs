/*
 * Holds what a finished level can pay out: a car win chance with guaranteed win counts, and coins
 * per travelled meter with a random range and a cooldown. Unity serializes the struct through its
 * private fields. Because one field is an array, equality compares the counts element by element
 * and treats null like an empty array. Hashing folds each count into a combined hash of the other
 * fields.
 */
using System;
using System.Linq;
using com.beltelor.LORVARELLib.Data;
using UnityEngine;

namespace Assets.Code.Configuration {
  /// <summary>What finishing a level may win: a car, or coins for the distance travelled.</summary>
  [Serializable]
  public struct LevelFinishRewards : IEquatable<LevelFinishRewards> {
    [SerializeField] float _baseCarWinChance;
    /// <summary>
    /// Copies of the struct share this array, and the getter hands it out as is, so a write through
    /// one copy shows in all of them.
    /// </summary>
    [SerializeField] uint[] _guaranteedCarWinAfter;
    [SerializeField] float _coinsPerTravelledMeter;
    [SerializeField] FRange _coinsEarnedRandomRange;
    [SerializeField] Duration _cooldownDuration;

    public float baseCarWinChance => _baseCarWinChance;
    /// <summary>The play counts at which a car is won whatever the chance.</summary>
    public uint[] guaranteedCarWinAfter => _guaranteedCarWinAfter;
    public float coinsPerTravelledMeter => _coinsPerTravelledMeter;
    public FRange coinsEarnedRandomRange => _coinsEarnedRandomRange;
    public Duration cooldownDuration => _cooldownDuration;

    public LevelFinishRewards(
      float baseCarWinChance, uint[] guaranteedCarWinAfter, float coinsPerTravelledMeter,
      FRange coinsEarnedRandomRange, Duration cooldownDuration
    ) {
      _baseCarWinChance = baseCarWinChance;
      _guaranteedCarWinAfter = guaranteedCarWinAfter;
      _coinsPerTravelledMeter = coinsPerTravelledMeter;
      _coinsEarnedRandomRange = coinsEarnedRandomRange;
      _cooldownDuration = cooldownDuration;
    }

    /// <summary>The play counts compare element by element.</summary>
    public bool Equals(LevelFinishRewards other) =>
      _baseCarWinChance.Equals(other._baseCarWinChance)
      && (_guaranteedCarWinAfter ?? new uint[0]).SequenceEqual(other._guaranteedCarWinAfter ?? new uint[0])
      && _coinsPerTravelledMeter.Equals(other._coinsPerTravelledMeter)
      && _coinsEarnedRandomRange.Equals(other._coinsEarnedRandomRange)
      && _cooldownDuration.Equals(other._cooldownDuration);
    public override bool Equals(object obj) => obj is LevelFinishRewards o && Equals(o);
    /// <summary>
    /// Combines the four non-array fields first, then folds in the counts in order.
    /// </summary>
    public override int GetHashCode() {
      var hash = HashCode.Combine(_baseCarWinChance, _coinsPerTravelledMeter, _coinsEarnedRandomRange, _cooldownDuration);
      // A null array adds nothing, and neither does an empty one, which matches Equals treating
      // the two alike. Each count multiplies the hash by 397 and XORs, so order matters: {1, 2}
      // and {2, 1} usually hash apart, just as SequenceEqual tells them apart.
      if (_guaranteedCarWinAfter != null) foreach (var a in _guaranteedCarWinAfter) hash = hash * 397 ^ (int) a;
      return hash;
    }
    public static bool operator ==(LevelFinishRewards a, LevelFinishRewards b) => a.Equals(b);
    public static bool operator !=(LevelFinishRewards a, LevelFinishRewards b) => !a.Equals(b);

    /// <summary>
    /// The counts print inside brackets through a library helper that turns the array into text.
    /// </summary>
    public override string ToString() =>
      $"{nameof(LevelFinishRewards)}({nameof(baseCarWinChance)}: {_baseCarWinChance}, " +
      $"{nameof(guaranteedCarWinAfter)}: [{GenerationAttributes.Helpers.enumerableToString(_guaranteedCarWinAfter)}], " +
      $"{nameof(coinsPerTravelledMeter)}: {_coinsPerTravelledMeter}, " +
      $"{nameof(coinsEarnedRandomRange)}: {_coinsEarnedRandomRange}, {nameof(cooldownDuration)}: {_cooldownDuration})";
  }
}
