/*
 * Event that sets a chosen immunity type on a linked enemy each time it fires.
 */
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.BenTen {
  [AddComponentMenu("")]
  public class SetBenTenEnemyImmunity : CodeEvent {
    [SerializeField] BenTenEnemy.ImmunityType immunity;
    [SerializeField, NotNull] BenTenEnemy enemy;

    public override void onEvent() => enemy.setImmunity(immunity);
  }
}
