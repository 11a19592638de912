/*
 * Base for projectiles that act on targets they touch. Trigger-enter events are filtered to
 * colliders tagged targetable, and an Enemy component is looked up in each collider's children. If
 * the optional cooldown has passed, the subclass's hit runs and the configured code events fire.
 */
using Assets.Code.Transformers;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.unity_serialization;
using Assets.modules.code_events.Events;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code {
  public abstract class ProjectileBase<Enemy>
  : MonoBehaviour where Enemy : Target, IMB_Start
  {
    [SerializeField, NotNull] TriggerEnter2D hitTriggerEnter;
    [SerializeField] protected uint damage;

    [SerializeField, CreateDerived, NotNull] CodeEvent[] onEnemyHit;
    [SerializeField, CreateDerived, NotNull] CodeEventGameObject[] onEnemyHitGameObject;

    [SerializeField, NotNull, Help(HelpType.Info, "Blocks hits if cooldown is not passed yet.")]
    UnityOptionDuration cooldown;

    /// <summary>
    /// Starting at float.MinValue means the first contact always passes the cooldown check.
    /// </summary>
    float prevHitTime = float.MinValue;

    protected abstract void hit(Enemy enemy);

    public void Start() {
      hitTriggerEnter.triggerEnter
        .filter(c => c.CompareTag(unity_setting_handles.Tags.Targetable))
        .subscribe(gameObject.asDisposableTracker(), c => {
          // The Option holds at most one component, so this body runs once or not at all.
          foreach (var enemy in c.GetComponentInChildrenOption<Enemy>()) {
            var time = Time.time;
            // With a 0.5 s cooldown and the last hit at 2.0, a contact at 2.3 is dropped because
            // 2.5 > 2.3. With no cooldown set, every contact hits.
            if (cooldown.value.exists(cd => (prevHitTime + cd.seconds) > time)) return;
            prevHitTime = time;
            hit(enemy);
            onEnemyHit.invoke();
            onEnemyHitGameObject.invoke(c.gameObject);
          }
        });
    }
  }
}
