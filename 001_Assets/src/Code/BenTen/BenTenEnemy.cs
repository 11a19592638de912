/*
 * Applies hero attacks to an enemy. The public hit picks the resistance that matches the attacking
 * hero, and the private hit checks immunity before scaling the damage and refreshing the health
 * bar. A blocked attack fires the onHitBlocked events and changes neither health nor the bar.
 * setImmunity swaps immunity at runtime and affects only later hits.
 */
using AdvancedInspector;
using Assets.Code.Configuration;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Transformers;
using Assets.modules.code_events.Events;
using com.beltelor.LORVARELLib.validations;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.BenTen {
public class BenTenEnemy : Target {
  /// <summary>
  /// Each resistance divides incoming damage: 1 leaves it unchanged, 2 halves it.
  /// </summary>
  [SerializeField, NonEmpty] float resistanceFA = 1;
  [SerializeField, NonEmpty] float resistanceHB = 1;
  [SerializeField, NonEmpty] float resistanceCB = 1;
  [SerializeField, NonEmpty] float resistanceDH = 1;
  [SerializeField, NonEmpty] float resistanceXLR = 1;

  [SerializeField] ImmunityType immunity = ImmunityType.None;
  [SerializeField, NotNull] Image healthBar;
  
  [SerializeField, NotNull, CreateDerived]
  CodeEvent[] onHitBlocked = CodeEvent.empty;

  /// <summary>
  /// A hero type without a matching case throws ArgumentOutOfRangeException instead of dealing
  /// damage.
  /// </summary>
  public void hit(uint damage, HeroDamageMultiplier damageMultiplier, BenTenPlayUI.HeroType heroType, AttackType attackType) {
    switch (heroType) {
      case BenTenPlayUI.HeroType.FourArms: hit(resistanceFA, damage, damageMultiplier, attackType); break;
      case BenTenPlayUI.HeroType.HeatBlast: hit(resistanceHB, damage, damageMultiplier, attackType); break;
      case BenTenPlayUI.HeroType.CannonBolt: hit(resistanceCB, damage, damageMultiplier, attackType); break;
      case BenTenPlayUI.HeroType.DiamondHead: hit(resistanceDH, damage, damageMultiplier, attackType); break;
      case BenTenPlayUI.HeroType.XLR8: hit(resistanceXLR, damage, damageMultiplier, attackType); break;
      default: throw new System.ArgumentOutOfRangeException(nameof(heroType), heroType, null);
    }
  }

  private void hit(float resistance, uint damage, HeroDamageMultiplier damageMultiplier, AttackType attackType) {
    // Both blocks every attack, while Melee or Ranged blocks only the matching attack type.
    if (immunity == ImmunityType.Both || (attackType == AttackType.Melee && immunity == ImmunityType.Melee) ||
        (attackType == AttackType.Ranged && immunity == ImmunityType.Ranged)) {
      onHitBlocked.invoke();
      return;
    }
    // For example, 10 damage with multiplier 1.5 against resistance 2 passes 7.5 to the base hit.
    hit(damage * damageMultiplier.value/ resistance);
    // The bar's fill follows currentHealth over hitPoints after each hit that is not blocked.
    healthBar.fillAmount = currentHealth / hitPoints;
  }

  public void setImmunity(ImmunityType immunity) => this.immunity = immunity;

  public float resistanceFA_ => resistanceFA;
  public float resistanceHB_ => resistanceHB;
  public float resistanceCB_ => resistanceCB;
  public float resistanceDH_ => resistanceDH;
  public float resistanceXLR_ => resistanceXLR;

  [System.Serializable]
  public enum AttackType : byte { Ranged, Melee }
  public enum ImmunityType : byte { None, Ranged, Melee, Both }
}}
