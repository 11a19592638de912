/*
 * Connects car revival to code events set in the inspector: onRevive passes it on to onRevived
 * through the invoke extension.
 */
using com.beltelor.LORVARELLib.Extensions;
using Assets.modules.code_events;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars.events {
    public class EventOnCarRevive : MonoBehaviour, IOnCarRevive {
        [SerializeField] [NotNull] [AdvancedInspector.CreateDerived] CodeEvent[] onRevived;

        public void onRevive() => onRevived.invoke();
    }
}
