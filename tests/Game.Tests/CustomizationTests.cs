using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Cars.Customizable;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.CarCustomization;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.ObroVia.AdNetworks;
using Smooth.Dispose;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests {
  public class CustomizationTests {
    public CustomizationTests() => PlayerLoop.reset();

    sealed class NoVideo : RewardedAds {
      public Option<RewardedAdResult> showRewarded(string screen, RewardedPlacement placement) => F.none<RewardedAdResult>();
      public IRxVal<AdAvailability> rewardedAdAvailable(RewardedPlacement placement) => RxVal.cached(AdAvailability.NotAvailable);
    }

    sealed class Pooled<A> : IDisposable<A> {
      public A value { get; }
      public Pooled(A value) => this.value = value;
      public void Dispose() {}
    }

    /// <summary>A car, its models made anew from the saved preferences, and the body it can be given in red and in blue.</summary>
    static (CarsSkinModel, CarPartModel red, CarPartModel blue) jeep() {
      var body = Placeholders.create<BodyPartBinding>().with("_uniqueIdentifier", "body").with("_colors", new[] { Color.red, Color.blue });
      var models = CarPartModels.createSharedModels(new CarPartBindings(new CarPartBinding[] { body }), new PartUnlocksForAllCarsCfg(false));
      var car = new CarsSkinModel.Factory(models.some(), RxVal.cached(false))
        .create(Placeholders.create<CarBinding>().with("_uniqueIdentifier", "jeep"));
      var parts = models.all.strict;
      return (car, parts.Single(p => p.color.get == Color.red), parts.Single(p => p.color.get == Color.blue));
    }

    /// <summary>The part's entry in the list, showing the part.</summary>
    static GameObject entry(CarPartsList list, CarPartModel part) {
      var view = Placeholders.create<CarPartListItemSelect>();
      Assert.True(list.item(new Pooled<CarPartListItemSelect.Init>(new CarPartListItemSelect.Init(view, Placeholders.create<CarMaterialFactory>())), part).tryInitElement());
      return view.gameObject;
    }

    static void tap(GameObject entry, string button) => Pointer.click(entry.transform.Find(button).gameObject);

    [Fact]
    public void aChosenPartIsKeptAndALockedOneIsBoughtForTheBasePartPriceOnlyWithEnoughCoins() {
      var (car, red, blue) = jeep();
      red.unlock(car.binding);
      var coins = new CurrencyModel(GameCoinsModel.PREF_KEY) { value = 50 };
      var list = new CarPartsList(car, DefaultGameConfigs.fkrs(F.none_, F.none_).carCustomization.get, coins, new NoVideo());
      GameObject redEntry = entry(list, red), blueEntry = entry(list, blue);
      Assert.NotNull(redEntry.transform.Find("_visualsParentBig").Find("BodyPartBinding(Clone)"));

      tap(redEntry, "_selectClick");
      Assert.True(red.isChosen(car).value);
      tap(blueEntry, "_selectClick");
      Assert.True(blueEntry.transform.Find("lockedSelectedGO").gameObject.activeSelf);
      Assert.False(blueEntry.transform.Find("_unlockWithAdGO").gameObject.activeSelf);
      Assert.True(red.isChosen(car).value);

      tap(blueEntry, "_unlockWithCoins");
      Assert.Equal(50, coins.value);
      Assert.False(blue.isUnlocked(car.binding).value);
      coins.value = 130;
      tap(blueEntry, "_unlockWithCoins");
      Assert.Equal(30, coins.value);
      Assert.False(blueEntry.transform.Find("lockedSelectedGO").gameObject.activeSelf);

      var (again, _, blueAgain) = jeep();
      Assert.True(blueAgain.isUnlocked(again.binding).value);
      Assert.True(blueAgain.isChosen(again).value);
      Assert.Equal(Color.blue, again.currentParts(again.binding.sprites.defaultCarParts()).body.color.get);
    }
  }
}
