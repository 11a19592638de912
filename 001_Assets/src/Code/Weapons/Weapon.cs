/*
 * Asset describing one weapon: upgrade steps marked non-empty, a required endless upgrade, a SKU
 * marked as a unique GUID, a player-facing label and a required icon. Read-only properties expose
 * the fields, so outside code can read them but cannot reassign them.
 */
using System;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.validations;

namespace Assets.Code.Weapons {
  [Serializable]
  public class Weapon : ScriptableObject {
    [NonEmpty] [SerializeField] WeaponUpgrade[] _weaponUpgrades;
    [NotNull] [SerializeField] WeaponUpgradeEndless _endlessWeaponUpgrade;
    [Help(HelpType.Error, "Should not be changed after release")]
    [UniqueGuid] [SerializeField] string _sku;
    [Help(HelpType.Info, "Used when naming the weapon for the player.")]
    [SerializeField] string _label;
    [NotNull] [SerializeField] Sprite _uiIcon;

    public WeaponUpgrade[] weaponUpgrades => _weaponUpgrades;
    public WeaponUpgradeEndless endlessWeaponUpgrade => _endlessWeaponUpgrade;
    public string sku => _sku;
    public string label => _label;
    public Sprite uiIcon => _uiIcon;
  }
}
