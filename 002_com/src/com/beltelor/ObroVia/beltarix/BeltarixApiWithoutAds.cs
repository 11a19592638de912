/*
 * Ad-free IBeltarixAPI: mediation and offer wall are shared no-op instances, cross promo is never
 * available, and permission asking succeeds at once.
 */
using com.beltelor.LORVARELLib.Android;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;

namespace com.beltelor.ObroVia.beltarix {
  public class BeltarixApiWithoutAds : IBeltarixAPI {
    public IBeltarixMediation mediation => NoOpBeltarixMediation.instance;
    public IBeltarixOfferWall offerWall => NoOpBeltarixOfferWall.instance;
    public bool isCrossPromoAvailable() => false;
    public void showCrossPromo() { }
    public void rateUs() { }
    public Future<Unit> askForPermissions() => Future.successful(F.unit);

    /// <summary>
    /// Still runs the native apiInit and NSDK init, and creates the instance on the UI thread only
    /// after the init callback fires, whatever its success flag.
    /// </summary>
    public static Future<IBeltarixAPI> init() {
      var initApiObserver = new SydaTec.InitApiObserver();
      SydaTec.NAZARASDK.Api.apiInit(initApiObserver);

      return Future<IBeltarixAPI>.async(p => {
        initApiObserver.onApiInitCalled += (success, message) => AndroidActivity.runOnUI(() => {
          const string logPrefix = nameof(IBeltarixAPI);
          if (Log.d.isDebug()) Log.d.debug($"{logPrefix} #onApiInitCalled -> success: {success} message: {message}");

          SydaTec.NAZARASDK.initializeNSDK(AndroidActivity.activity);
    
          p.complete(new BeltarixApiWithoutAds());
        });
      });
    }
  }
}
