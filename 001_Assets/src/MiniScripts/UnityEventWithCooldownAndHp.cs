/*
 * Invokes a UnityEvent each time this code event fires, but at most once per cooldown period
 * measured on the chosen time scale. It also skips the invoke while the player's current health
 * equals any value in notOnHp.
 */
namespace Assets.MiniScripts {
    using System.Linq;
    using com.beltelor.LORVARELLib.Concurrent;
    using com.beltelor.LORVARELLib.Data;
    using Assets.Code.Screens;
    using Assets.modules.code_events.Events;
    using JetBrains.Annotations;
    using UnityEngine.Events;
    using UnityEngine;
    using com.beltelor.LORVARELLib.Functional;

    [AddComponentMenu("")]
    public class UnityEventWithCooldownAndHp : CodeEvent {

        [SerializeField]
        private float cooldownSeconds = 1.5f;

        [SerializeField]
        private TimeScale timeScale = TimeScale.Unscaled;
        [SerializeField]
        private int[] notOnHp;

        [SerializeField, NotNull] private UnityEvent evt;

        private float _savedTime;

        public override void onEvent() {
            // Health is read through the play screen. With no screen instance or no health, the
            // loop body does not run, so nothing fires and no cooldown starts.
            var hp = PlayScreen.instance.flatMap(screen => screen.healthOpt.map(a => a.currentHealth.value));
            foreach(var health in hp) {
                if (timeScale.now() >= _savedTime + cooldownSeconds) {
                    // The cooldown restarts even when the health check below then suppresses the
                    // event.
                    _savedTime = timeScale.now();
                    if (!notOnHp.Any(invalid => health == invalid)) evt.Invoke();
                }
            }
        }
    }
}
