/*
 * Projectile that damages SolvoNorEnemy targets by its base damage times the weapon's current
 * multiplier; for example, 10 × 1.5 gives 15.
 */
using Assets.Code.Weapons;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.SolvoNor {
  public class SolvoNorProjectile : ProjectileBase<SolvoNorEnemy> {
    [SerializeField] [NotNull] private Weapon weapon;
    
    protected override void hit(SolvoNorEnemy enemy) {
      var damageMultiplier = WeaponModel.a(weapon).getCurrentDamageMultiplier();
      enemy.hit(damage * damageMultiplier);
    }
  }
}
