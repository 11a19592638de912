/*
 * Drives scrolling from controller triggers and, optionally, from hovering border zones, calling
 * an OnTrigger callback with a trigger and a scroll amount. Init merges both sources into one
 * observable and then follows the controller connection state. While connected, the merged stream
 * is subscribed and the container is shown; on disconnect, the subscription is dropped and the
 * container is hidden.
 */
using System;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.UI {
    using com.beltelor.LORVARELLib.Reactive;
    public class ControllerScrolling : MonoBehaviour {
        [SerializeField] private BorderScrollingOpt borderScrollingOpt;
        [SerializeField, NotNull] private GameObject container;
        [SerializeField] private float triggerScroll = 50f, edgeScroll = 25f;

        public delegate void OnTrigger(InputController.Trigger trigger, float amount);

        [Serializable] class BorderScrollingOpt : UnityOption<BorderScrolling> {}
        
        public class Init : IDisposable {
            private readonly ControllerScrolling backing;
            private readonly IObservable<Tpl<InputController.Trigger, float>> scrollObs;
            private readonly Option<BorderScrolling.Init> borderScrolling;
            /// <summary>
            /// Holds the live scroll and border-alpha subscription while enabled. It is registered
            /// with NeverDisposeDisposableTracker, so only unsubscribe ends it.
            /// </summary>
            private ISubscription subscription;
            private readonly OnTrigger onTrigger;
            private readonly ISubscription connectedSubscription;

            private void subscribe() {
                // Prevents a second subscription when setEnabled(true) arrives while already
                // subscribed, which would make onTrigger run twice per event.
                if (!subscription.isSubscribed)
                    subscription =
                        scrollObs.subscribe(NeverDisposeDisposableTracker.instance, t => onTrigger(t._1, t._2))
                        .join(borderScrolling.fold(Subscription.empty, b => b.changeBordersAlpha(NeverDisposeDisposableTracker.instance)));
            }

            private void unsubscribe() => subscription.unsubscribe();

            public Init(ControllerScrolling backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse, OnTrigger onTrigger) {
                // Set before the connection subscription below, because setEnabled reads this
                // field.
                subscription = Subscription.empty;
                this.backing = backing;
                this.onTrigger = onTrigger;
                var triggers =
                    InputController.track(InputController.triggersList)
                    .map(a => new Tpl<InputController.Trigger, float>(a, backing.triggerScroll));

                borderScrolling = backing.borderScrollingOpt.value.map(
                    bs => new BorderScrolling.Init(bs, canvasCamera, mouse)
                );
                // Without a BorderScrolling this is an empty stream, so only triggers scroll.
                // Otherwise Backward maps to Previous and Forward to Next, each with edgeScroll as
                // the amount.
                var hoverScrolls =
                    borderScrolling
                    .fold(Observable<BorderScrolling.Direction>.empty, bs => bs.direction)
                    .map(dir => dir == BorderScrolling.Direction.Backward ? InputController.Trigger.Previous : InputController.Trigger.Next)
                    .map(a => new Tpl<InputController.Trigger, float>(a, backing.edgeScroll));

                scrollObs = triggers.join(hoverScrolls);

                // Bound to the backing GameObject's lifetime and to Dispose; scrolling and the
                // container are only live while a controller is connected.
                connectedSubscription = ControllerIsConnected.isConnected.subscribe(backing.gameObject, setEnabled);
            }

            public void setEnabled(bool enabled) {
                if (enabled) subscribe();
                else unsubscribe();
                backing.container.SetActive(enabled);
            }

            public void Dispose() {
                // Ends the connection subscription first, so setEnabled cannot resubscribe after
                // the scroll subscription is dropped. The container keeps its last active state.
                connectedSubscription.unsubscribe();
                unsubscribe();
            }
        }
    }
}
