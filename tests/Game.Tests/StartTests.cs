/*
 * Drives the game from its Loader through a Player.Session, clicking objects by name and checking
 * the text that screen() returns. Each test first passes the opening in a fixed order: tick the
 * consent check mark, continue, then collect the daily reward. The first three tests then walk
 * from the start screen into settings, the shop, the about screen and world select. The last test
 * saves PlayerPrefs to a temporary file and starts a second session on that file.
 */
using System.IO;
using Assets.Code.Init;
using UnityEngine;
using Xunit;

namespace Game.Tests {
  public class StartTests {
    /// <summary>
    /// xUnit builds a new instance for each test, so PlayerLoop.reset() runs before every test and
    /// none of them inherits another's loop.
    /// </summary>
    public StartTests() => PlayerLoop.reset();

    /// <summary>
    /// Every test gets its session here, already started from typeof(Loader) and showing the first
    /// screen before any click.
    /// </summary>
    static Player.Session start() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      return player;
    }

    [Fact]
    public void theGameStartsThroughTheConsentAndTheDailyRewardToTheStartScreenAndItsButtonsLeadOn() {
      var player = start();
      Assert.Contains("[_checkMark]", player.screen());
      // The continue button is absent until the check mark is clicked, so those two clicks must
      // come in this order.
      Assert.DoesNotContain("_continueButton", player.screen());
      player.click("_checkMark");
      player.click("_continueButton");
      // The day 1 reward is worth 50, and collecting it shows those 50 as the start screen's
      // currency.
      Assert.Contains("_dayText: Day 1\n_dayAmount: 50", player.screen());
      player.click("collect");
      Assert.Contains("[_start]", player.screen());
      Assert.Contains("_currencyText: 50", player.screen());

      // Settings replaces the start screen rather than overlaying it, and close brings the start
      // screen back.
      player.click("_settingsButtonPrefab(Clone)");
      Assert.Contains("[close]", player.screen());
      Assert.DoesNotContain("[_start]", player.screen());
      player.click("close");
      Assert.Contains("[_start]", player.screen());

      player.click("_buttonPrefabSmall(Clone)");
      Assert.Contains("[Balloons]", player.screen());
      player.click("backButton(Clone)");

      player.click("_start");
      // World select lists City as world 1 with Farm after it, and back returns to the start
      // screen.
      Assert.Contains("[_worldSelectButtonPrefab(Clone)]\n  _number: 1\n  _name: City", player.screen());
      Assert.Contains("_name: Farm", player.screen());
      player.click("backButton(Clone)");
      Assert.Contains("[_start]", player.screen());
    }

    [Fact]
    public void theCoinsViewOpensTheShopWhereNoRewardedVideoIsEverReady() {
      var player = start();
      player.click("_checkMark");
      player.click("_continueButton");
      player.click("collect");
      // The coins view, by its 50 coins: the gems view, made first for the level up rewards, has a _clickzone too.
      player.click("50");
      Assert.Contains("_currencyRewardOnEnabled: 100", player.screen());
      Assert.Contains("_amount: 1500\n_price: 1.99", player.screen());
      Assert.DoesNotContain("[_start]", player.screen());
      player.click("_clickForwarded");
      Assert.Contains("_text: No video ad available", player.screen());
      player.click("Close");
      Assert.DoesNotContain("No video ad available", player.screen());
      Assert.Contains("_currencyText: 50", player.screen());
      player.click("backButton(Clone)");
      Assert.Contains("[_start]", player.screen());
    }

    [Fact]
    public void theSettingsAboutOpensTheAboutScreenAndBackReturnsToTheSettings() {
      var player = start();
      player.click("_checkMark");
      player.click("_continueButton");
      player.click("collect");
      player.click("_settingsButtonPrefab(Clone)");
      player.click("about");
      Assert.Contains("[privacyPolicy]", player.screen());
      Assert.DoesNotContain("[about]", player.screen());
      player.click("backButton(Clone)");
      Assert.Contains("[about]", player.screen());
    }

    [Fact]
    public void theConsentAndTheDailyRewardAreAskedOnlyOncePerDay() {
      // The temporary file stands in for saved preferences across two sessions.
      var prefs = Path.GetTempFileName();
      try {
        // PlayerPrefs points at the file before the first session, so Save writes the consent and
        // reward state there.
        PlayerPrefs.useFile(prefs);
        var first = start();
        first.click("_checkMark");
        first.click("_continueButton");
        first.click("collect");
        PlayerPrefs.Save();

        PlayerLoop.reset();
        // After the reset, the second session reads only what the first one saved to the same
        // file.
        PlayerPrefs.useFile(prefs);
        var again = start();
        Assert.Contains("[_start]", again.screen());
        Assert.DoesNotContain("_checkMark", again.screen());
      }
      finally {
        // This runs even when an assert fails, so the file is detached and deleted in every case.
        PlayerPrefs.useFile(null);
        File.Delete(prefs);
      }
    }
  }
}
