/*
 * Plays the game from the Loader start through Player.Session, clicking named objects and matching
 * text in the screen dump. The tests cover the City car select screen, buying locked cars with
 * coins, the surprise boxes and a locked car in another world. cityCars walks the first-start
 * consent and daily reward before picking City; a session over saved prefs skips them.
 * PlayerLoop.reset in the constructor gives each test a fresh start.
 */
using System.IO;
using System.Text.RegularExpressions;
using Assets.Code.Init;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class CarSelectTests {
    public CarSelectTests() => PlayerLoop.reset();

    /// <summary>The City world's car select screen, after the consent and the day's reward on a first start.</summary>
    static Player.Session cityCars(bool firstStart = true) {
      var player = new Player.Session();
      player.start(typeof(Loader));
      if (firstStart) {
        player.click("_checkMark");
        player.click("_continueButton");
        player.click("collect");
      }
      player.click("_start");
      player.click("City");
      return player;
    }

    /// <summary>
    /// Counts car buttons by how often the bracketed clone name of the button prefab appears in the
    /// dump.
    /// </summary>
    static int cars(Player.Session player) => Regex.Matches(player.screen(), @"\[buttonPrefab\(Clone\)\]").Count;

    [Fact]
    public void aWorldLeadsToItsCarsWithTheCoinsAndTheCarOnOfferAndBackToTheWorlds() {
      var player = cityCars();
      // A first start shows one car, a 1500-coin price for the car on offer and a balance of 50
      // coins.
      Assert.Equal(1, cars(player));
      Assert.Contains("_price: 1500", player.screen());
      Assert.Contains("_currencyText: 50", player.screen());
      player.click("backButton(Clone)");
      Assert.Contains("_name: Farm", player.screen());

      // Visiting Farm and coming back to City must not add a second offer, so 1500 appears once.
      player.click("Farm");
      player.click("backButton(Clone)");
      player.click("City");
      Assert.Single(Regex.Matches(player.screen(), "_price: 1500"));
    }

    [Fact]
    public void aLockedCarIsRefusedWhileTheCoinsAreShortAndStaysBoughtOnceTheyAreEnough() {
      // A temporary file backs PlayerPrefs so coins and unlocked cars survive the restarts below;
      // finally restores the default and deletes the file.
      var prefs = Path.GetTempFileName();
      try {
        PlayerPrefs.useFile(prefs);
        var player = cityCars();
        // With 50 coins the unlock is refused: still one car, balance unchanged.
        player.click("_unlockWithCoins");
        Assert.Equal(1, cars(player));
        Assert.Contains("_currencyText: 50", player.screen());
        PlayerPrefs.SetInt("coins", 1500);
        PlayerPrefs.Save();

        // Resetting the loop and pointing at the same file acts as a relaunch that reads the saved
        // state.
        PlayerLoop.reset();
        PlayerPrefs.useFile(prefs);
        player = cityCars(firstStart: false);
        player.click("_unlockWithCoins");
        // Now the unlock goes through: two cars and 1500 − 1500 = 0 coins.
        Assert.Equal(2, cars(player));
        Assert.Contains("_currencyText: 0", player.screen());
        PlayerPrefs.Save();

        PlayerLoop.reset();
        PlayerPrefs.useFile(prefs);
        // A third launch still shows two cars, so the purchase was saved.
        Assert.Equal(2, cars(cityCars(firstStart: false)));
      }
      finally {
        PlayerPrefs.useFile(null);
        File.Delete(prefs);
      }
    }

    [Fact]
    public void theSurpriseBoxesShowOnlyOnTheCarSelectWhereTheFifthDaysBoxWinsALockedCarAndCoinsBuyAnotherBox() {
      // Claims one reward for each of the four previous days, counting down from 4 days ago to 1,
      // so this start offers the fifth day's reward.
      for (var day = 4; day > 0; day--) new DailyRewardsModel(() => System.DateTime.Now.AddDays(-day)).claimReward();
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var name in new[] { "_checkMark", "_continueButton" }) player.click(name);
      Assert.Contains("_dayText: Day 3\n_dayAmount: 150\n_dayText: Day 4", player.screen());
      player.click("collect");
      PlayerLoop.runFor(3);
      Assert.Contains("[_start]", player.screen());
      // Neither the start screen nor the world select shows a box button.
      Assert.DoesNotContain("_prefab(Clone)", player.screen());
      player.click("_start");
      Assert.DoesNotContain("_prefab(Clone)", player.screen());
      player.click("City");
      // Only the car select shows it, with one box available.
      Assert.Contains("[_prefab(Clone)]\n  _boxCount: 1", player.screen());
      player.click("_prefab(Clone)");
      player.click("_openButton");
      // Opening the box wins one of the two locked cars.
      Assert.Matches("_prize: (Fire truck|Ambulance)", player.screen());
      player.click("_openButton");
      Assert.Contains("_price: 500", player.screen());
      // Another box costs 500; while coins are short, buying leaves the price shown and the count
      // at 0.
      player.click("_buyButton");
      Assert.Contains("_price: 500", player.screen());
      Assert.Contains("_boxCount: 0", player.screen());

      DConsole.instance.show();
      // The debug console's add-coins action tops up the balance, so the next purchase succeeds
      // and opening the box gives a third car.
      DConsole.instance.run("FKRsStateModel", "Add Coins currency");
      player.click("_buyButton");
      Assert.DoesNotContain("_price: 500", player.screen());
      player.click("_openButton");
      player.click("_closeButton");
      Assert.Equal(3, cars(player));
    }

    [Fact]
    public void aSolvoNorWorldsLockedCarOpensTheCoinsShopWhileTheCoinsAreShortAndIsBoughtOnceTheyAreEnough() {
      // Five completed Farm levels are stored before the start; the click path then reaches the
      // second Space car and tries to pay with coins.
      PlayerPrefs.SetInt("world-levels-completed|farm", 5);
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var name in new[] { "_checkMark", "_continueButton", "collect", "_start", "Space", "carButtons[1]", "_payCoins" })
        player.click(name);
      // Coins are short, so the coin shop opens on a 1500-coin pack and the car stays locked.
      Assert.Contains("_amount: 1500\n_price: 1.99", player.screen());
      Assert.Equal(0, PlayerPrefs.GetInt("car-unlocked|rocket-car"));
      player.click("backButton(Clone)");
      DConsole.instance.show();
      DConsole.instance.run("FKRsStateModel", "Add Coins currency");
      player.click("carButtons[1]");
      player.click("_payCoins");
      // After the console adds coins the car is bought, leaving 1050 coins and its unlock flag set
      // to 1.
      Assert.Contains("_currencyText: 1050", player.screen());
      Assert.Equal(1, PlayerPrefs.GetInt("car-unlocked|rocket-car"));
    }
  }
}
