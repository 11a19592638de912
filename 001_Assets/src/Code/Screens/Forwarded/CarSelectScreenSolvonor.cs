/*
 * Car selection screen where each car has its own fixed button, with a large preview of the
 * current choice. Clicking an unlocked car selects it. Clicking a locked car opens an unlock popup
 * that offers a rewarded ad or a coin purchase. The chosen car is kept in an inner reactive ref
 * that is mirrored into the caller's selectedCar, and the select button pushes it to _carClick.
 * The back action closes an open popup before falling back to the base screen's handling.
 */
using System;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.UI;
using Assets.modules.module_sounds;
using Code.Screens.Forwarded;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
  public class CarSelectScreenSolvonor : CarSelectScreenBase {
    [Serializable]
    class CarUnlockPopup {
      [NotNull, SerializeField] ToggleBinding _watchAd;
      [NotNull, SerializeField] UIClickForwarder _payCoins;
      [NotNull, SerializeField] UIClickForwarder _closeButton;
      [NotNull, SerializeField] Text _coinPrice;
      [NotNull, SerializeField] GameObject _baseGO;

      public ToggleBinding watchAd => _watchAd;
      public UIClickForwarder payCoins => _payCoins;
      public UIClickForwarder closeButton => _closeButton;
      public Text coinPrice => _coinPrice;
      public GameObject baseGO => _baseGO;

      /// <summary>
      /// Set only while a popup is open, so tryClose can complete it from outside.
      /// </summary>
      Option<Promise<Result>> popupPromise = F.none<Promise<Result>>();

      public enum Result {
        WatchAd, BuyWithCoins, Close
      }

      /// <summary>
      /// Shows the popup and returns a future that completes with the first button the player
      /// picks. On completion the popup hides, the stored promise is cleared and the button
      /// subscriptions are disposed, so a reopened popup starts with fresh handlers.
      /// </summary>
      public Future<Result> showPopup(bool adAvailable, int price) {
        var dt = new DisposableTracker();
        _baseGO.SetActive(true);
        coinPrice.text = price + "";
        watchAd.setEnabled(adAvailable);

        var f = Future<Result>.async(p => {
          popupPromise = p.some();

          // The ad button gets no handler when no ad is available, so it can't complete the popup
          // with WatchAd.
          if (adAvailable)
            watchAd.uiClick.subscribe(dt, _ => p.complete(Result.WatchAd));
          payCoins.onClick.subscribe(dt, _ => p.complete(Result.BuyWithCoins));
          closeButton.onClick.subscribe(dt, _ => p.complete(Result.Close));
        });
        f.onComplete(_ => {
          _baseGO.SetActive(false);
          popupPromise = F.none<Promise<Result>>();
          dt.Dispose();
        });
        return f;
      }

      /// <summary>
      /// Returns true only if a popup was open and has now been resolved as Close. That lets
      /// handleBack consume the back press.
      /// </summary>
      public bool tryClose() {
        if (popupPromise.valueOut(out var promise)) {
          promise.complete(Result.Close);
          return true;
        }
        else return false;
      }
    }

    [SerializeField, NotNull, UsedImplicitly] CarButtonSolvonor[] carButtons;
    [SerializeField, NotNull, UsedImplicitly] CarSpritesDisplay carPreview;
    [SerializeField, NotNull, UsedImplicitly] UIClickForwarder selectButton;
    [SerializeField, NotNull, UsedImplicitly] CarUnlockPopup unlockPopup;
    [SerializeField, NotNull, UsedImplicitly] Assets.modules.module_sounds.SoundInfo carUnlockedSound;

    /// <summary>
    /// The config is cast to FKRsGameConfig, so any other config type throws InvalidCastException
    /// here. Only some of the parameters are passed on to Init.
    /// </summary>
    public override CarSelectScreenBase.Init createScreen(
      Models.WorldModel world, IGameSpecificConfig config, RewardedAds ads, LORVARELAnalytics analytics,
      Option<LazyVal<CarUnlocksController>> carUnlocksControllerOpt, Camera canvasCamera, IRxVal<ScreenPosition> mouse,
      Option<Ads.GreedyGame.GreedyGamePromotion.Init> ggPromotion, IRxVal<bool> inAppPurchasesEnabled,
      CarMaterialFactory carMaterialFactory, IRxRef<Option<Models.CarsSkinModel>> selectedCar
    ) => new Init(this, world, ads, carMaterialFactory, selectedCar, (FKRsGameConfig) config);

    public class Init : CarSelectScreenBase.Init, IScreenWithCoinsView {
      readonly CarSelectScreenSolvonor backing;
      /// <summary>
      /// The same placement is used both to check whether an ad is available and to show it, so the
      /// two stay consistent.
      /// </summary>
      readonly RewardedPlacement placement = Ads.RewardedPlacements.UNLOCK_CAR_FROM_CAR_SELECT_SCREEN;
      public com.beltelor.LORVARELLib.Reactive.IObservable<Models.CarsSkinModel> unlockCarWithCoins => _unlockCarWithCoins;
      readonly Subject<Models.CarsSkinModel> _unlockCarWithCoins = new Subject<Models.CarsSkinModel>();
      public SoundInfo carUnlockedSound => backing.carUnlockedSound;

      public Init(
        CarSelectScreenSolvonor backing, Models.WorldModel world, RewardedAds ads,
        CarMaterialFactory carMaterialFactory, IRxRef<Option<Models.CarsSkinModel>> selectedCar,
        FKRsGameConfig gameConfig
      ) : base(backing, enums.ScreensEnum.CarSelect) {
        this.backing = backing;

        var unlockPopup = backing.unlockPopup;
        unlockPopup.baseGO.SetActive(false);
        var models = world.carsSkinModels.a;
        // The selection starts at the first car, and every change is forwarded to the external
        // selectedCar wrapped as a present option.
        var selectedCarInner = RxRef.a(models[0]);
        selectedCarInner.subscribe(
          tracker, car => selectedCar.value = car.some()
        );
        backing.carPreview.showCarSprite.value = true;
        // Highlights exactly the given button and clears every other one.
        void select(CarButtonSolvonor btn) {
          foreach (var carButton in backing.carButtons) {
            carButton.setSelected(carButton == btn);
          }
        }
        // Marks the first button so the highlight matches the initial selection.
        select(backing.carButtons[0]);

        // A car counts as unlocked if it was unlocked permanently or if its index is below the
        // world's unlocked count. For example, with a count of 3, cars 0 to 2 are always open.
        bool isUnlocked(bool unlocked, int idxInWorld) {
          return unlocked || idxInWorld < world.binding.unlockedCarCount;
        }

        var rng = Rng.now;
        for (var idx = 0; idx < models.Length; idx++) {
          // Copies the loop index so each click and lock handler captures its own index instead of
          // the shared loop variable.
          var i = idx;
          // If there are more cars than buttons, an error is logged and the remaining cars get no
          // button or handlers.
          if (backing.carButtons.Length < i + 1) {
            Log.d.error($"There are more cars than buttons at {nameof(CarSelectScreenSolvonor)}");
            break;
          }

          var car = models[i];
          var btn = backing.carButtons[i];
          btn.setCarWithCurrentParts(models[i], carMaterialFactory, 30);
          btn.showCarSprite.value = true;
          var arrow = btn.arrow;
          var arrowPos = arrow.localPosition;
          var arrowEndPos = arrowPos + (Vector3.right * 50);
          // Loops the arrow forever between its starting position and a point 50 units to the
          // right, with legs of 0.25s and 0.5s. The tween is tracked so it stops when the screen
          // is disposed.
          tracker.track(
            TweenTimeline.sequential(
              Tweener.tweenLocalPosition(arrow, arrowEndPos, arrowPos, Eases.cubicOut, 0.25f),
              Tweener.tweenLocalPosition(arrow, arrowPos, arrowEndPos, Eases.linear, 0.5f)
            )
                   .build()
                   .managed(TweenManager.Loop.forever())
                   .play()
          );

          // Re-evaluated whenever the car's unlock flag changes, so the lock icon follows
          // permanent unlocks made while the screen is open.
          void lockStatus(bool unlocked) => btn.setLocked(!isUnlocked(unlocked, i));
          car.isUnlocked.subscribe(tracker, lockStatus);

          btn.gameObject.uiClick().subscribe(
            tracker, _ => {
              // Checks the current unlock state at click time, not a cached value.
              var methodUnlocked = isUnlocked(car.isUnlocked.value, i);
              if (methodUnlocked) {
                select(btn);
                selectedCarInner.value = car;
              }
              else {
                var adAvailable = ads.rewardedAdAvailable(placement).value.isAvailable();
                // The coin price shown is the lower bound of the configured unlock price range.
                var popup = unlockPopup.showPopup(adAvailable, gameConfig.carSelectCfg.newCarUnlockingModel.carUnlockPriceRange.from);

                popup.onComplete(
                  result => {
                    switch (result) {
                      case CarUnlockPopup.Result.WatchAd:
                        // Unlocks the car only if a shown ad reports that its video was watched to
                        // completion. A skipped or failed ad leaves the car locked.
                        foreach (var ad in ads.showRewarded(baseScreenName, placement)) {
                          ad.videoWatched.onComplete(
                            watched => {
                              if (watched) {
                                car.unlockPermanently();
                                backing.carUnlockedSound.playIfSet();
                              }
                            }
                          );
                        }
                        break;
                      case CarUnlockPopup.Result.BuyWithCoins:
                        // The screen only announces the request. Paying and unlocking are left to
                        // the subscribers of unlockCarWithCoins.
                        _unlockCarWithCoins.push(car);
                        break;
                      case CarUnlockPopup.Result.Close:
                        break;
                    }
                  }
                );
              }
            }
          );
        }
        selectedCarInner.subscribe(
          tracker, car => {
            selectedCarInner.value = car;
            // Redraws the preview with the chosen car's current parts each time the selection
            // changes.
            backing.carPreview.setCarWithCurrentParts(car, carMaterialFactory, 45f);
          }
        );
        backing.selectButton.onClick.subscribe(
          tracker, _ => _carClick.push(selectedCarInner.value));
      }

      /// <summary>
      /// Closes the popup before handing the back press to the base screen.
      /// </summary>
      public override bool handleBack() {
        return backing.unlockPopup.tryClose() || base.handleBack();
      }

      public override GameObject gameObject => backing.gameObject;
      public override Option<IScreenWithCoinsView> asScreenWithCoinsView => F.some<IScreenWithCoinsView>(this);

      /// <summary>
      /// Coins, experience and premium currency views are always shown on this screen.
      /// </summary>
      public IRxVal<bool> coinsViewEnabled => RxVal.cached(true);
      public IRxVal<bool> expViewEnabled => RxVal.cached(true);
      public IRxVal<bool> premiumCurrencyViewEnabled => RxVal.cached(true);
    }
  }
}
