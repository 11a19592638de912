/*
 * Ranged projectile that damages `BenTenEnemy` targets and reports each hit to listeners.
 * Instances register in a shared tracker while enabled. On a hit it first pushes the enemy to its
 * subject, then applies its damage with the hero type, the ranged attack type and a multiplier
 * that stays 1 until `setDamageMultiplier` is called.
 */
using Assets.Code.Cars.Projectiles;
using Assets.Code.Configuration;
using Assets.Code.Screens.PlayUI.BenTenPlayUI;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.validations;
using UnityEngine;

namespace Assets.Code.BenTen {
  public class BenTenProjectile : ProjectileBase<BenTenEnemy>, IMB_OnEnable, IMB_OnDisable {
    [HideInInspector] public static readonly ActiveInstanceTracker<BenTenProjectile> instances = new ActiveInstanceTracker<BenTenProjectile>();
    [SerializeField] HeroType heroType;
    [SerializeField] bool _fillsUltimateBar = true;
    public bool fillsUltimateBar => _fillsUltimateBar;
    readonly Subject<BenTenEnemy> _enemyHit = new Subject<BenTenEnemy>();
    HeroDamageMultiplier damageMultiplier = new HeroDamageMultiplier(1);

    public void setDamageMultiplier(HeroDamageMultiplier damageMultiplier) =>
      this.damageMultiplier = damageMultiplier;

    public void subscribeOnHit(System.Action act) {
      // The subscription is tied to the game object and dropped when it is disabled, so listeners
      // must subscribe again after a re-enable.
      _enemyHit.subscribe(gameObject.asOnDisableDisposableTracker(), e => act());
    }

    public void OnEnable() => instances.onEnable(this);
    public void OnDisable() => instances.onDisable(this);

    protected override void hit(BenTenEnemy enemy) {
      // Listeners run before the damage is applied to the enemy.
      _enemyHit.push(enemy);
      enemy.hit(damage, damageMultiplier, heroType, BenTenEnemy.AttackType.Ranged);
    }
  }
}
