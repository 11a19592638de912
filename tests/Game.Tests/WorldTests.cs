/*
 * Plays world select and City levels through a Player.Session, checking lock markers, purchase
 * messages and saved PlayerPrefs values. Tests reach world select with the same consent, reward
 * and start clicks. They then either count "_locked: locked" entries in the screen text or list
 * the names of the locked WorldButtons. OpenIAB is reset both before and after each test, so a
 * "full_game" marked as paid by one test does not carry into the others.
 */
using System.Text.RegularExpressions;
using Assets.Code.Init;
using System.Linq;
using Assets.Code.Screens;
using UnityEngine;
using Object = UnityEngine.Object;
using OnePF;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class WorldTests : System.IDisposable {
    public WorldTests() {
      PlayerLoop.reset();
      OpenIAB.ResetForTests();
    }

    /// <summary>A purchase paid here stays out of the other tests' stores.</summary>
    public void Dispose() => OpenIAB.ResetForTests();

    [Fact]
    public void cityCarSelectShowsItsLevelsACarPlaysTheNextOneAndATapPicksOnlyAnUnlockedOne() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      var exceptions = 0;
      // Counts exceptions logged during the opening clicks; the handler is removed in finally so
      // it never outlives the test.
      void log(string _, string __, LogType type) { if (type == LogType.Exception) exceptions++; }
      Application.logMessageReceived += log;
      try { foreach (var tap in new[] { "_checkMark", "_continueButton", "collect", "_start", "City" }) player.click(tap); }
      finally { Application.logMessageReceived -= log; }
      Assert.Equal(0, exceptions);
      // Counts how many level entries in the screen text are marked locked.
      int locked() => Regex.Matches(player.screen(), "_locked: locked").Count;
      // Touches the finish with the car, runs the loop for 5, expects the countdown to be gone,
      // then returns to the level list.
      void win() {
        player.touch("_carPrefab(Clone)", "_finish");
        PlayerLoop.runFor(5);
        Assert.DoesNotContain("countDown", player.screen());
        player.click("backButton(Clone)");
      }
      Assert.Contains("_levelText: 1\n", player.screen());
      // Four levels start locked, and each win unlocks one more: 4, then 3, then 2.
      Assert.Equal(4, locked());
      player.click("2");
      player.click("buttonPrefab(Clone)");
      win();
      Assert.Equal(3, locked());
      player.click("buttonPrefab(Clone)");
      win();
      Assert.Equal(2, locked());
      player.click("1");
      // After tapping level 1, PlayScreen holds it as its level; the expected value is the uint
      // 1u.
      Assert.Equal(1u, PlayScreen.instance.get.level.levelNumber);
    }

    static Player.Session worldSelect() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var tap in new[] { "_checkMark", "_continueButton", "collect", "_start" }) player.click(tap);
      return player;
    }

    /// <summary>
    /// Names of WorldButtons whose _locked child is active, sorted and comma-joined, for example
    /// "Farm,Space"; the result is "" when none are locked.
    /// </summary>
    static string lockedWorlds(Player.Session player) =>
      string.Join(",", Object.FindObjectsOfType<WorldButton>().Where(b => b.transform.Find("_locked").gameObject.activeSelf)
        .Select(b => b.transform.Find("_name").GetComponent<Text>().text).OrderBy(n => n));

    [Fact]
    public void aLockedWorldsTapOffersTheFullGameAndOpensNothingUntilItIsPaid() {
      var player = worldSelect();
      Assert.Equal("Farm,Space", lockedWorlds(player));
      player.click("Farm");
      // With nothing paid, tapping Farm shows the failure message and opens no level buttons.
      Assert.Contains("_text: The purchase did not go through.", player.screen());
      Assert.DoesNotContain("buttonPrefab(Clone)", player.screen());
      player.click("OK");
      player.click("_clickForwarder");
      Assert.Contains("_text: The purchase did not go through.", player.screen());
      player.click("OK");
      Assert.Equal("Farm,Space", lockedWorlds(player));

      // Once full_game counts as paid, one tap on Farm unlocks every world and removes the
      // forwarder; a second tap opens Farm's levels.
      OpenIAB.SetPaidForTests("full_game");
      player.click("Farm");
      Assert.Equal("", lockedWorlds(player));
      Assert.DoesNotContain("_clickForwarder", player.screen());
      player.click("Farm");
      Assert.Contains("[buttonPrefab(Clone)]", player.screen());
    }

    [Fact]
    public void winningAWorldsLastLevelUnlocksTheNextWorldForGood() {
      // Four City levels are preset as completed before the session starts, so the level played
      // next is City's last.
      PlayerPrefs.SetInt("world-levels-completed|city", 4);
      var player = worldSelect();
      player.click("City");
      player.click("buttonPrefab(Clone)");
      Assert.True(player.touch("_carPrefab(Clone)", "_finish"));
      PlayerLoop.runFor(10);
      player.click("_next");
      Assert.Equal("Space", lockedWorlds(player));
      // The unlock is stored as world-unlocked|farm = 1, while Space stays locked.
      Assert.Equal(1, PlayerPrefs.GetInt("world-unlocked|farm"));
      player.click("Farm");
      Assert.Contains("[buttonPrefab(Clone)]", player.screen());
    }
  }
}
