/*
 * Builds the paged car selection screen by handing a nested Init the screen component, canvas
 * camera and mouse position. Init registers under ScreensEnum.CarSelect, exposes no coin view, and
 * takes its game object from the component that created it.
 */
using Assets.Code.Ads.GreedyGame;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.enums;
using Assets.Code.Screens.Forwarded;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Code.Screens.Forwarded {
    public class CarSelectScreenPony : CarSelectScreenPaged {
        /// <summary>
        /// Of all the arguments, only the canvas camera and mouse stream reach Init; the others are
        /// accepted but ignored.
        /// </summary>
        public override CarSelectScreenBase.Init createScreen(WorldModel world, IGameSpecificConfig config, RewardedAds ads, LORVARELAnalytics analytics, Option<LazyVal<CarUnlocksController>> carUnlocksControllerOpt, Camera canvasCamera, IRxVal<ScreenPosition> mouse, Option<GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled, CarMaterialFactory carMaterialFactory, IRxRef<Option<CarsSkinModel>> selectedCar) =>
          new Init(this, canvasCamera, mouse);

        class Init : CarSelectScreenPaged.Init {
          readonly CarSelectScreenPony backing;

          /// <summary>
          /// The screen identifier is fixed to CarSelect here rather than taken from the caller.
          /// </summary>
          public Init(CarSelectScreenPony backing, Camera canvasCamera, IRxVal<ScreenPosition> mouse) : base(backing, canvasCamera, mouse, ScreensEnum.CarSelect) {
            this.backing = backing;
          }
          
          /// <summary>
          /// Always empty, so this screen offers no coin view.
          /// </summary>
          public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.none_;

          public override GameObject gameObject => backing.gameObject;
        }
    }
}
