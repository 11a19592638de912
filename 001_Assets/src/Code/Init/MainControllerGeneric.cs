using System;
using System.Collections;
using System.Linq;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;

namespace Assets.Code.Init {
  /// <summary>
  /// The last stages of the start, the same for every flavor: the flavor's ads part, its screens
  /// part (given the world the player has selected and the ads) and its purchases part (given the
  /// screens) are made in turn. Then the loader is told what to do once it has gone: the menu's
  /// music starts and the screens start on the start screen.
  /// </summary>
  public class MainController<A, S, P> : MainController
    where A : AdsInitPart where S : ScreensInitPart where P : PurchasesInitPart {
    public static IEnumerator init(
      MainControllerCommonArgs commonArgs, Fn<A> createAdsInitPart,
      Fn<IRxRef<WorldModel>, A, S> createScreensPart, Fn<S, P> createPurchasesPart
    ) {
      var stages = commonArgs.stageReporting;
      var timing = commonArgs.timing;

      stages.start(InitStageName.AdsInit);
      yield return null;
      A ads;
      using (timing.frameScope("ads")) {
        ads = createAdsInitPart();
        ads.init();
      }
      stages.finish(InitStageName.AdsInit);

      stages.start(InitStageName.ScreensInit);
      yield return null;
      var selectedWorld = RxRef.a(commonArgs.modelsInitPart.wModels.First());
      S screens;
      using (timing.frameScope("screens")) screens = createScreensPart(selectedWorld, ads);
      stages.finish(InitStageName.ScreensInit);

      stages.start(InitStageName.PurchasesInit);
      yield return null;
      P purchases;
      using (timing.frameScope("purchases")) purchases = createPurchasesPart(screens);
      stages.finish(InitStageName.PurchasesInit);

      if (Log.d.isDebug()) Log.d.debug($"Main controller ready: {ads}, {screens}, {purchases}");
      commonArgs.screenDataP.complete(() => screens.currentScreenInfo);
      commonArgs.onInitializationFinishedP.complete(() => {
        commonArgs.backgroundMusicPlayer.playDefault();
        screens.start();
      });
    }
  }
}
