/*
 * Checks CurrencyModel, which stores an amount under a PlayerPrefs key and keeps a separate shown
 * amount that only catches up on refresh. The assembly attribute below runs every test in the
 * assembly one at a time, as the tests share the static PlayerLoop and PlayerPrefs.
 */
using Assets.Code.Models;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
  public class CurrencyModelTests {
    public CurrencyModelTests() => PlayerLoop.reset();

    [Fact]
    public void coinsAreKeptUnderTheirKeyAndReadBackByANewModel() {
      var coins = new CurrencyModel("coins");
      Assert.Equal(0, coins.value);
      // Setting value updates the saved amount, which a new model on the same key reads back;
      // another key starts at 0.
      coins.value = 120;
      Assert.Equal(120, coins.savedRx.value);
      Assert.Equal(120, new CurrencyModel("coins").value);
      Assert.Equal(0, new CurrencyModel("gems").value);
    }

    [Fact]
    public void theShownAmountCatchesUpWithTheSavedOneOnlyWhenRefreshed() {
      var coins = new CurrencyModel("coins");
      var shown = new System.Collections.Generic.List<int>();
      coins.rx.subscribe(com.beltelor.LORVARELLib.dispose.NeverDisposeDisposableTracker.instance, shown.Add);
      // Writing only the saved amount leaves the shown one at 0 until refreshViewValue; rx emits 0
      // on subscribe and then 50.
      coins.savedValue = 50;
      Assert.Equal(0, coins.viewValue);
      coins.refreshViewValue();
      Assert.Equal(50, coins.viewValue);
      Assert.Equal(new[] { 0, 50 }, shown);
    }

    [Fact]
    public void amountsNeverGoBelowZero() {
      // Negative amounts clamp to 0 on both the saved and the shown side.
      var coins = new CurrencyModel("coins") { value = -5 };
      Assert.Equal(0, coins.savedValue);
      Assert.Equal(0, coins.viewValue);
      coins.viewValue = -1;
      Assert.Equal(0, coins.viewValue);
    }
  }
}
