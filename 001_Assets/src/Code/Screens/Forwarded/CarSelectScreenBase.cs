/*
 * Defines an abstract screen component whose subclasses build the car-selection screen from world,
 * config, ads, analytics, an optional unlock controller, camera, pointer position and the
 * selected-car reference. The nested Init holds state that lives as long as the world it is bound
 * to. That state is a tracker emptied by disposeWorldBoundedScreen, an enabled flag raised on
 * onEnter and cleared on disable, and a subject that subclasses feed with clicked cars. Dispose
 * itself releases nothing.
 */
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Code.Screens.Forwarded {
  public abstract class CarSelectScreenBase : ScreenBehaviour {
    public abstract Init createScreen(
      WorldModel world, IGameSpecificConfig config, RewardedAds ads, LORVARELAnalytics analytics,
      Option<LazyVal<CarUnlocksController>> carUnlocksControllerOpt, Camera canvasCamera,
      IRxVal<ScreenPosition> mouse, Option<GreedyGamePromotion.Init> ggPromotion,
      IRxVal<bool> inAppPurchasesEnabled, CarMaterialFactory carMaterialFactory,
      IRxRef<Option<CarsSkinModel>> selectedCar
    );

    public abstract class Init : DefaultScreen,    GameUsableScreen,    ScreensBinding.IWorldBoundedScreen {
      readonly CarSelectScreenBase backing;

      protected readonly DisposableTracker tracker = new DisposableTracker();
      /// <summary>
      /// Starts false. onEnter sets it after base.onEnter, and disable clears it before
      /// base.disable, so observers see the screen as enabled only between those calls.
      /// </summary>
      protected readonly IRxRef<bool> enabled = RxRef.a(false);

      /// <summary>
      /// Subclasses push clicked cars here. Outside code only gets the read-only carClick
      /// observable.
      /// </summary>
      protected readonly Subject<CarsSkinModel> _carClick = new Subject<CarsSkinModel>();

      protected Init(CarSelectScreenBase backing, ScreensEnum screenType = ScreensEnum.CarSelect) :
        base(screenType, null) {
        this.backing = backing;
      }

      public void disposeWorldBoundedScreen() => tracker.Dispose();

      public void Dispose() {}

      public abstract Option<IScreenWithCoinsView> asScreenWithCoinsView { get; }

      public IObservable<CarsSkinModel> carClick => _carClick;

      public override void onEnter() {
        base.onEnter();
        enabled.value = true;
      }

      public override void disable() {
        enabled.value = false;
        base.disable();
      }
    }
  }
}
