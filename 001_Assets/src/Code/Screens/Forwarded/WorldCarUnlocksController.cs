using System;
using System.Collections.Immutable;
using Assets.Code.Ads;
using Assets.Code.Cars.Customizable;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.Forwarded;
using com.beltelor.ObroVia.AdNetworks;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using DG.Tweening;
using UnityEngine;
using IObservable = com.beltelor.LORVARELLib.Reactive.IObservable<Assets.Code.Models.CarsSkinModel>;
using Method = Assets.Code.Init.AE_UnlockedByUser.Method;

namespace Code.Screens.Forwarded {
  /// <summary>
  /// The unlocking of one world's cars on its car select screen. One locked car at a time is on
  /// offer, kept in the preferences until it is unlocked: for coins at the unlock cooldown's price,
  /// or for a rewarded video. An unlocked car stays unlocked, starts a new cooldown, leaves the
  /// offer and is then handed to the screen. The GreedyGame promo car and whether in-app purchases
  /// are on are taken and not used here.
  /// </summary>
  public class WorldCarUnlocksController : IDisposable {
    const float leaveOfferDurationS = 0.5f;

    public readonly CarUnlockBinding.Init carUnlockBinding;
    readonly ImmutableArray<CarsSkinModel> cars;
    readonly PrefVal<Option<string>> carToUnlock;
    readonly string screenName;
    readonly Action<CarsSkinModel> unlockedNewCar;
    readonly LORVARELAnalytics analytics;
    readonly CarUnlocksController unlocks;
    readonly CarMaterialFactory carMaterialFactory;
    readonly TweenManager offerShake;
    readonly IRxVal<AdAvailability> adAvailability;
    readonly DisposableTracker tracker = new DisposableTracker();
    readonly IRxRef<bool> _isUnlockAnimating = RxRef.a(false);
    readonly Subject<CarsSkinModel> _unlockCarWithCoins = new Subject<CarsSkinModel>();

    public Option<CarsSkinModel> currentUnlockableCar { get; private set; }
    public IRxVal<bool> isUnlockAnimating => _isUnlockAnimating;
    /// <summary>
    /// A tap on buying the car on offer. Whoever holds the coins checks them against
    /// <see cref="price"/>, then calls <see cref="unlockedWithCoins"/> or <see cref="notEnoughCoins"/>.
    /// </summary>
    public IObservable unlockCarWithCoins => _unlockCarWithCoins;
    public int price => unlocks.currentPrice;

    public WorldCarUnlocksController(
      ImmutableArray<CarsSkinModel> cars, PrefVal<Option<string>> carToUnlock, CarUnlockBinding unlockBinding,
      RewardedAds ads, string screenName, Action<CarsSkinModel> unlockedNewCar, LORVARELAnalytics analytics,
      CarUnlocksController unlocks, Option<CarSelectScreen.GreedyGameCarSelectData> ggPromoCar,
      IRxVal<bool> inAppPurchasesEnabled, CarMaterialFactory carMaterialFactory
    ) {
      this.cars = cars;
      this.carToUnlock = carToUnlock;
      this.screenName = screenName;
      this.unlockedNewCar = unlockedNewCar;
      this.analytics = analytics;
      this.unlocks = unlocks;
      this.carMaterialFactory = carMaterialFactory;
      carUnlockBinding = new CarUnlockBinding.Init(unlockBinding);
      offerShake = UiAnimationsFkr.createShakeAnimation(
        unlockBinding.transform, 0, TweenManager.Loop.single, 10
      );
      refreshOffer();
      // A new cooldown raises the price.
      unlocks.carAvailableAt.subscribe(tracker, _ => carUnlockBinding.price.text = price.ToString());
      carUnlockBinding.unlockWithCoins.subscribe(tracker, _ => {
        foreach (var car in currentUnlockableCar) _unlockCarWithCoins.push(car);
      });
      var placement = RewardedPlacements.UNLOCK_CAR_FROM_CAR_SELECT_SCREEN;
      adAvailability = ads.rewardedAdAvailable(placement);
      adAvailability.subscribe(
        tracker, availability => carUnlockBinding.unlockWithAd.setEnabled(availability.isAvailable())
      );
      carUnlockBinding.unlockWithAd.uiClick.subscribe(tracker, _ => {
        foreach (var car in currentUnlockableCar)
        foreach (var ad in ads.showRewarded(screenName, placement))
          ad.videoWatched.onComplete(watched => {
            if (watched) unlock(car, Method.RewardedAd, 0);
            else report(car, false, Method.RewardedAd, 0);
          });
      });
    }

    /// <summary>
    /// The player's first car to unlock is pressed on them once its cooldown is over, while a
    /// rewarded video can unlock it.
    /// </summary>
    public bool shouldForceUnlock() =>
      currentUnlockableCar.isSome && unlocks.unlockedCarTimes.value == 0
      && unlocks.remainingUnlockTime <= Duration.zero && adAvailability.value.isAvailable();

    /// <summary>The price was paid for the car on offer.</summary>
    public void unlockedWithCoins(CarsSkinModel car, int paid) => unlock(car, Method.Coins, paid);

    /// <summary>The player's coins are short of the price: the offer shakes.</summary>
    public void notEnoughCoins(CarsSkinModel car) {
      analytics.report(new AE_NotEnoughCoins(screenName, car.binding.uniqueIdentifier));
      report(car, false, Method.Coins, price);
      offerShake.play();
    }

    /// <summary>The car on offer: the one kept in the preferences while it is locked, else the world's first locked car.</summary>
    public void refreshOffer() {
      currentUnlockableCar =
        carToUnlock.value.flatMap(id => cars.find(c => c.binding.uniqueIdentifier == id)).filter(c => !c.isUnlocked.value)
        | cars.find(c => !c.isUnlocked.value);
      carToUnlock.value = currentUnlockableCar.map(c => c.binding.uniqueIdentifier);
      foreach (var car in currentUnlockableCar)
        carUnlockBinding.nextUnlockableCar.setCarWithCurrentParts(car, carMaterialFactory);
      carUnlockBinding.price.text = price.ToString();
    }

    void unlock(CarsSkinModel car, Method method, int paid) {
      report(car, true, method, paid);
      car.unlockPermanently();
      unlocks.carUnlocked();
      unlocks.checkIfThereAreCarsAvailable();
      _isUnlockAnimating.value = true;
      var carTransform = carUnlockBinding.nextUnlockableCar.transform;
      tracker.track(carTransform.DOScale(Vector3.zero, leaveOfferDurationS).OnComplete(() => {
        carTransform.localScale = Vector3.one;
        refreshOffer();
        unlockedNewCar(car);
        _isUnlockAnimating.value = false;
      }).toDisposable());
    }

    void report(CarsSkinModel car, bool successful, Method method, int paid) {
      var remaining = unlocks.remainingUnlockTime;
      analytics.report(new AE_CarUnlockedByUser(
        successful, (remaining > Duration.zero).opt(remaining), paid, method, car.binding.uniqueIdentifier
      ));
    }

    public void Dispose() => tracker.Dispose();
  }
}
