using Assets.Code.Ads;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.ObroVia.AdNetworks;
using Smooth.Dispose;
using UnityEngine;
using Item = Assets.Code.Screens.CarCustomization.CarPartListItemSelect;

namespace Assets.Code.Screens.CarCustomization {
  /// <summary>
  /// A car's parts in the customization list. Selecting a part the car has puts it on the car, kept
  /// in the player's preferences; selecting a locked one shows it with its ways to be unlocked: the
  /// config's base part price in coins (the entry shakes when the coins are short) or a watched
  /// ad. A part that gets unlocked is put on the car.
  /// </summary>
  public sealed class CarPartsList {
    readonly CarsSkinModel car;
    readonly int price;
    readonly CurrencyModel coins;
    readonly RewardedAds ads;
    /// <summary>The locked part that the player looks at, until it is unlocked or another is selected.</summary>
    readonly IRxRef<Option<CarPartModel>> lookedAt = RxRef.a(F.none<CarPartModel>());

    public CarPartsList(CarsSkinModel car, CarCustomizationCfg cfg, CurrencyModel coins, RewardedAds ads) {
      this.car = car;
      price = (int) cfg.baseCoinPrice.value;
      this.coins = coins;
      this.ads = ads;
    }

    /// <summary>Binds the part onto a list entry, until the returned binding is disposed.</summary>
    public Item.Init.RefreshInit item(IDisposable<Item.Init> view, CarPartModel part) {
      var chosen = part.isChosen(car);
      var isSelected = lookedAt.flatMap(looked => looked.fold(chosen, p => RxVal.cached(p == part)));
      return new Item.Init.RefreshInit(
        view, new HeldAssetLoader<CarPartSpritesBase>(part.binding), part.color.map(c => new ColorData(c)),
        part.isUnlocked(car.binding).zip(isSelected, (unlocked, selected) => new ButtonStateData(unlocked, selected)),
        ads.rewardedAdAvailable(RewardedPlacements.UNLOCK_CAR_PART).map(a => a.isAvailable()), price,
        (action, rect) => onClick(action, rect, part)
      );
    }

    void onClick(Item.ButtonAction action, RectTransform entry, CarPartModel part) {
      switch (action) {
        case Item.ButtonAction.Select:
          if (part.isUnlocked(car.binding).value) unlocked(part);
          else lookedAt.value = part.some();
          break;
        case Item.ButtonAction.BuyWithCoins:
          if (coins.savedValue < price) {
            UiAnimationsFkr.createShakeAnimation(entry, 0, TweenManager.Loop.single, 5).play();
            break;
          }
          coins.value -= price;
          CurrencyModel.saveOnDisk();
          part.unlock(car.binding);
          unlocked(part);
          break;
        case Item.ButtonAction.BuyWithAd:
          foreach (var result in ads.showRewarded(nameof(CarPartsList), RewardedPlacements.UNLOCK_CAR_PART))
            result.videoWatched.onComplete(watched => {
              if (!watched) return;
              part.unlock(car.binding);
              unlocked(part);
            });
          break;
      }
    }

    void unlocked(CarPartModel part) {
      part.choose(car);
      lookedAt.value = F.none<CarPartModel>();
    }

    public override string ToString() => $"{nameof(CarPartsList)}({car}, {nameof(price)}: {price})";
  }
}
