/*
 * Wires a settings screen's serialized buttons and notification toggle to analytics reports and
 * screen events. The nested Init wraps the MonoBehaviour. Its constructor hides the restore button
 * and asks the billing service, only on Android, whether purchases are supported. When that future
 * completes, it subscribes the button and shows it only if support was found. Close pushes a back
 * event, and About pushes its own event unless the FREE_TIME define is set, in which case the
 * About button is destroyed.
 */
using System;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.tlpiab;
using Assets.Code.Init;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.dispose;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Utilities;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Screens
{
    public class SettingsScreen : ScreenBehaviour {
        [SerializeField, NotNull] UIClickForwarder restorePurchases;
        [SerializeField, NotNull] UIClickForwarder close;
        [SerializeField, NotNull] UIClickForwarder noAds;
        [SerializeField, NotNull] UIClickForwarder about;
        [SerializeField, NotNull] GameObject notificationToggle;
        [SerializeField] bool hideBackButton;

        SettingsScreen() {}

        public class Init : DefaultScreen, GameUsableScreen {
            public override GameObject gameObject => backing.gameObject;
            public Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;
            public UIClickForwarder noAds => backing.noAds;
            readonly SettingsScreen backing;
            public void Dispose() {}

            /// <summary>
            /// Inverts the serialized flag, so ticking hideBackButton turns the back button off.
            /// </summary>
            public override bool backButtonEnabled => !backing.hideBackButton;
            
            public Init(
                SettingsScreen backing, Option<ITLPIAB> iabOpt, 
                LORVARELAnalytics analytics, com.beltelor.LORVARELLib.Reactive.IObserver<ScreenEvent> eventStream
            ) : base(ScreensEnum.Settings, null) {
                this.backing = backing;
                // Every click subscription below is registered with this tracker, built from the
                // screen's game object.
                var tracker = backing.gameObject.asDisposableTracker();

                // Hidden before the billing check so the button is never shown before support is
                // known.
                backing.restorePurchases.gameObject.SetActive(false);
                // Off Android, or with no billing service, this becomes an already completed
                // future holding None, so the completion handler still runs and keeps the button
                // hidden.
                var supportedF = 
                    iabOpt.filter(_ => AppUtils.targetPlatform == AppTargetPlatform.Android)
                    .map(iab => iab.billingSupported)
                    .getOrElse(Future.successful(Option<ITLPSupportedIAB>.None));
                backing.notificationToggle.SetActive(Parts.ut_notifications);
                supportedF.onComplete(supportedOpt => {
                    // Runs once for Some and never for None, so with no support no click handler
                    // is attached.
                    foreach (var supportedIab in supportedOpt) 
                        backing.restorePurchases.onClick.subscribe(tracker, _ => {
                            analytics.report(new AE_UIButtonClick("Restore purchases"));
                            supportedIab.restorePurchases();
                        });
                    backing.restorePurchases.gameObject.SetActive(supportedOpt.isSome);
                });
                backing.close.onClick.subscribe(tracker, _ => {
                    analytics.report(new AE_UIButtonClick("Close Settings"));
                    eventStream.push(ScreenEventBackClicked.default_);
                });
                if (!Defines.FREE_TIME) backing.about.onClick.subscribe(tracker, _ => eventStream.push(ScreenEventAboutButtonClick.instance));
                else Destroy(backing.about.gameObject);
            }
        }
    }

    [Serializable] public class SettingsScreenPrefab : TagPrefab<SettingsScreen> {}
}
