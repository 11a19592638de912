/*
 * Turns two pointer hover zones at the edges of a view into a per-frame stream of scroll
 * directions. The MonoBehaviour only holds the two serialized zones. Its Init builds a hover
 * binding for each zone from the camera and mouse position, then merges a Backward stream and a
 * Forward stream into one direction observable. Init can also bind both zones' image alpha under a
 * single subscription.
 */
using System;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Assets.Code.UI {
    using com.beltelor.LORVARELLib.Reactive;
    public class BorderScrolling : MonoBehaviour {
        [SerializeField] private PointerHoverZoneBinding backwardsHoverZone;
        [SerializeField] private PointerHoverZoneBinding forwardsHoverZone;

        public enum Direction : byte {
            Backward, Forward
        }

        public class Init {
            public readonly IObservable<Direction> direction;
            private readonly PointerHoverZoneBinding.Init backward, forward;

            public Init(BorderScrolling backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse) {
                backward = new PointerHoverZoneBinding.Init(backing.backwardsHoverZone, canvasCamera, mouse);
                forward = new PointerHoverZoneBinding.Init(backing.forwardsHoverZone, canvasCamera, mouse);

                direction = whileHovered(backward.percentageInZone, Direction.Backward).join(whileHovered(forward.percentageInZone, Direction.Forward));
            }

            /// <summary>
            /// Emits the given direction on every frame in which the zone's hover percentage is not
            /// approximately zero, so any partial hover counts as hovering.
            /// </summary>
            private static IObservable<Direction> whileHovered(IRxVal<float> percentage, Direction direction) => 
                Observable.everyFrame.filter(_ => !Mathf.Approximately(percentage.value, 0f)).map(_ => direction);

            public ISubscription changeBordersAlpha(IDisposableTracker tracker) =>
                backward.changeImageAlpha(tracker).join(forward.changeImageAlpha(tracker));
        }
    }
}
