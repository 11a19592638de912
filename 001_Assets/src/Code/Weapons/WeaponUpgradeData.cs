/*
 * A ScriptableObject config that lists weapons and references the upgrade screen and reward
 * binding. Its Init turns the weapons into shared WeaponModel instances. WeaponUpgrade holds a
 * fixed level's prefab, gem price and description. WeaponUpgradeEndless adds linear pricing and
 * damage growth for levels past the fixed list. WeaponModel keeps each weapon's level and lock
 * flag in player preferences keyed by sku. From the fixed list, or the endless formulas once the
 * level passes its end, it works out the price, damage multiplier and descriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using System.Linq;
using AdvancedInspector;
using Assets.Code.SolvoNor;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;

namespace Assets.Code.Weapons {
  public class WeaponUpgradeData : ScriptableObject {
    [SerializeField, NotNull] private WeaponUpgradeScreen _weaponUpgradeScreen;
    [SerializeField, NotNull] private WeaponRewardBinding _weaponRewardBinding;
    [SerializeField, NonEmpty, Help(HelpType.Info, "Weapons that are not given as rewards are unlocked automatically.")] 
    private Weapon[] _weapons;

    public Weapon[] weapons => _weapons;
    public class Init {
      private readonly WeaponUpgradeData data;

      public Init(WeaponUpgradeData data) {
        this.data = data;
        // WeaponModel.a goes through a shared cache, so a weapon that appears twice in the array
        // maps to the same model instance both times.
        weapons = data._weapons.Select(WeaponModel.a).ToImmutableArray().toNonEmpty().__unsafeGetValue;
      }

      public WeaponUpgradeScreen weaponUpgradeScreen => data._weaponUpgradeScreen;
      public WeaponRewardBinding weaponRewardBinding => data._weaponRewardBinding;

      public readonly NonEmpty<ImmutableArray<WeaponModel>> weapons;
    }
  }

  [Serializable]
  public class WeaponUpgrade {
    [SerializeField, NotNull] private WeaponUpgradeBinding _prefab;
    [SerializeField] private uint _gemPrice;
    [SerializeField] private string _upgradeDescription;

    public WeaponUpgradeBinding prefab => _prefab;
    public uint gemPrice => _gemPrice;
    public string upgradeDescription => _upgradeDescription;
  }

  [Serializable]
  public class WeaponUpgradeEndless : WeaponUpgrade {
    [SerializeField] private uint _weaponPriceIncrease;
    [SerializeField] private float _weaponDamageIncreaseMultiplier;
    [SerializeField] private string _endlessUpgradeDescription;

    /// <summary>
    /// Worked example: gemPrice 100, increase 20, endless level 3 gives 100 + 3 × 20 = 160, rounded
    /// to an int and then converted to uint.
    /// </summary>
    public uint calculatePrice(int endlessLvl) =>
      Mathf.RoundToInt(gemPrice + (endlessLvl * _weaponPriceIncrease)).toUIntClamped();

    /// <summary>
    /// Grows linearly: with a multiplier of 0.1, endless level 0 gives 1.0 and level 2 gives 1.2.
    /// </summary>
    public float calculateDamageMultiplier(int endlessLvl) => 1f + (endlessLvl * _weaponDamageIncreaseMultiplier);

    public override string ToString() =>
      $"Endless prices: {calculatePrice(0)}, {calculatePrice(1)}, {calculatePrice(2)} ...\n" +
      $"Endless multipliers: {calculateDamageMultiplier(0)}, {calculateDamageMultiplier(1)}, {calculateDamageMultiplier(2)} ...";

    public string endlessUpgradeDescription => _endlessUpgradeDescription;
  }

  public class WeaponModel {
    public readonly Weapon data;
    private readonly PrefVal<uint> _upgradeLevel;
    private readonly PrefVal<bool> _isLocked;

    public IRxVal<uint> upgradeLevel => _upgradeLevel;
    public IRxVal<bool> isLocked => _isLocked;

    /// <summary>
    /// Static and shared for the life of the process, so each Weapon gets one model and its two
    /// preference values are opened only once.
    /// </summary>
    private static readonly Dictionary<Weapon, WeaponModel> cache = new Dictionary<Weapon, WeaponModel>();
    public static WeaponModel a(Weapon weapon) => cache.getOrUpdate(weapon, () => new WeaponModel(weapon));

    private WeaponModel(Weapon data) {
      this.data = data;
      // The stored flag means "locked" and defaults to true, so a weapon starts locked until
      // unlock runs; the level defaults to 0.
      _isLocked = PrefVal.player.boolean($"weapon-unlocked|{data.sku}", true);
      _upgradeLevel = PrefVal.player.uinteger($"weapon-level|{data.sku}", 0);
    }

    public WeaponUpgrade getCurrentLevelUpgrade => getLevelUpgrade(upgradeLevel.value.toIntClamped());

    public WeaponUpgrade getNextLevelUpgrade => getLevelUpgrade(upgradeLevel.value.toIntClamped() + 1);

    /// <summary>
    /// Any level that get finds no entry for in the fixed list falls back to the single endless
    /// upgrade.
    /// </summary>
    private WeaponUpgrade getLevelUpgrade(int level) =>
      data.weaponUpgrades.get(level).getOrElse(data.endlessWeaponUpgrade);

    public string getNextLevelDescription => getLevelDescription(upgradeLevel.value.toIntClamped() + 1);

    /// <summary>
    /// With 3 fixed upgrades, level 3 falls back to the endless upgrade's ordinary description.
    /// Level 4 and above use its endless description, because the check is strictly greater than
    /// Length.
    /// </summary>
    private string getLevelDescription(int level) {
      var validUpgrade = data.weaponUpgrades.get(level);
      return validUpgrade.map(b => b.upgradeDescription).getOrElse(
        level > data.weaponUpgrades.Length
          ? data.endlessWeaponUpgrade.endlessUpgradeDescription
          : data.endlessWeaponUpgrade.upgradeDescription);
    }

    /// <summary>
    /// Fixed levels always give multiplier 1. Past them, the endless level counts from the end of
    /// the list: with 3 fixed upgrades, level 5 gives calculateDamageMultiplier(2).
    /// </summary>
    public float getCurrentDamageMultiplier() {
      var currentLvl = upgradeLevel.value.toIntClamped();
      var validUpgrade = data.weaponUpgrades.get(currentLvl);
      return validUpgrade.map(_ => 1f).getOrElse(
        data.endlessWeaponUpgrade.calculateDamageMultiplier(currentLvl - data.weaponUpgrades.Length));
    }

    /// <summary>
    /// Same split as the damage multiplier: with 3 fixed upgrades, level 3 costs calculatePrice(0),
    /// which is the endless upgrade's base gemPrice.
    /// </summary>
    public uint getCurrentGemPrice() {
      var currentLvl = upgradeLevel.value.toIntClamped();
      var validUpgrade = data.weaponUpgrades.get(currentLvl);
      return validUpgrade.map(b => b.gemPrice).getOrElse(
        data.endlessWeaponUpgrade.calculatePrice(currentLvl - data.weaponUpgrades.Length));
    }

    /// <summary>
    /// Subscribers to upgradeLevel, such as WeaponButtonWithText's labels and block bar, react to
    /// this change.
    /// </summary>
    public void upgrade() => _upgradeLevel.value += 1;

    public void degrade() {
      // The guard keeps the unsigned level at 0 instead of wrapping around on decrement.
      if (_upgradeLevel.value != 0) _upgradeLevel.value -= 1;
    }

    public void unlock() => _isLocked.value = false;
  }

  /// <summary>
  /// A concrete non-generic subclass gives Unity's serializer a type it can store for an optional
  /// WeaponUpgradeData reference.
  /// </summary>
  [Serializable]
  public class UnityOptionWeaponUpgradeData : UnityOption<WeaponUpgradeData> { }
}
