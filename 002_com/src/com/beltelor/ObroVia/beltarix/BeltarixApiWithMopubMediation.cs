/*
 * Builds the ad-enabled IBeltarixAPI on Android. The private init calls the native apiInit,
 * constructs the API (and with it the mediation and the permission observer), and returns a
 * future. That future completes on the UI thread once the native init callback fires. The public
 * init then chains askForPermissions, whose native ask-permission call drives the observer that
 * mediation setup waits on; initWithoutPermissions skips both the asking and that wait.
 */
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using static com.beltelor.LORVARELLib.Concurrent.ASync;
using static com.beltelor.LORVARELLib.Functional.ActionOps;

namespace com.beltelor.ObroVia.beltarix {
  public class BeltarixApiWithMopubMediation : IBeltarixAPI {
      public IBeltarixMediation mediation { get; }
      public IBeltarixOfferWall offerWall { get; }

      readonly AskPermissionObserver askPermissionObserver;
      readonly bool isFirstSession;

      public bool isCrossPromoAvailable() => BeltarixCommon.isCrossPromoAvailable();
      public void showCrossPromo() => BeltarixCommon.showCrossPromo();
      public void rateUs() => BeltarixCommon.rateUs();

      /// <summary>
      /// Private, so instances come only from init; the mediation is created here, before the
      /// native init callback arrives, and shares the permission observer.
      /// </summary>
      BeltarixApiWithMopubMediation(bool isFirstSession, bool waitForPermissions) {
          this.isFirstSession = isFirstSession;
          askPermissionObserver = new AskPermissionObserver();
          mediation = BeltarixMopubMediation.init(askPermissionObserver, waitForPermissions);
          offerWall = new RealBeltarixOfferWall();
      }

      /// <summary>
      /// The returned future resolves to the same api instance once askForPermissions completes.
      /// </summary>
      public static Future<IBeltarixAPI> init(bool isFirstSession) =>
          init(isFirstSession, waitForPermissions: true).flatMap(api =>
              api.askForPermissions().map(__ => api)
          );

      public static Future<IBeltarixAPI> initWithoutPermissions(bool isFirstSession) =>
          init(isFirstSession, waitForPermissions: false);

      static Future<IBeltarixAPI> init(bool isFirstSession, bool waitForPermissions) {
          var initApiObserver = new SydaTec.InitApiObserver();
          SydaTec.NAZARASDK.Api.apiInit(initApiObserver);

          var api = new BeltarixApiWithMopubMediation(isFirstSession, waitForPermissions);

          return Future<IBeltarixAPI>.async(p => {
              initApiObserver.onApiInitCalled += (success, message) => AndroidActivity.runOnUI(() => {
                  const string logPrefix = nameof(IBeltarixAPI);
                  if (Log.d.isDebug()) Log.d.debug($"{logPrefix} #onApiInitCalled -> success: {success} message: {message}");

                  // The future completes after native SDK init whether success is true or false;
                  // success is only logged.
                  SydaTec.NAZARASDK.initializeNSDK(AndroidActivity.activity);

                  p.complete(api);
              });
          });
      }

      public Future<Unit> askForPermissions() => Future<Unit>.async(p => {
          // The dialog flag is set when a permission question is reported as needed or when any
          // required permission is missing.
          var needsPermissionQuestion = BeltarixPermissionsTester.needsPermissionQuestion() || !BeltarixPermissionsTester.hasAllPermissions();

          NSDKMoPub.Util.setPermissionDialog(needsPermissionQuestion);
          NSDKMoPub.Util.askPermission(AndroidActivity.activity, askPermissionObserver);

          // Completes right after the ask is issued, not when the user answers; the answer reaches
          // mediation through askPermissionObserver.
          p.complete(F.unit);
      });
  }
}
