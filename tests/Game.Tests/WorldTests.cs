using System.Text.RegularExpressions;
using Assets.Code.Init;
using UnityEngine;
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
    public void cityCarSelectShowsItsLevelsAndATapPlaysOnlyAnUnlockedOne() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var tap in new[] { "_checkMark", "_continueButton", "collect", "_start", "City" }) player.click(tap);
      int locked() => Regex.Matches(player.screen(), "_locked: locked").Count;
      void win() {
        player.touch("_carPrefab(Clone)", "_finish");
        PlayerLoop.runFor(5);
        Assert.DoesNotContain("countDown", player.screen());
        player.click("backButton(Clone)");
      }
      Assert.Contains("_levelText: 1\n", player.screen());
      Assert.Equal(4, locked());
      player.click("2");
      player.click("buttonPrefab(Clone)");
      win();
      Assert.Equal(3, locked());
      player.click("2");
      win();
      Assert.Equal(2, locked());
    }

    [Fact]
    public void theLockedWorldShowsLockedAndBuyingAllUnlocksItOnlyOncePaid() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var tap in new[] { "_checkMark", "_continueButton", "collect", "_start" }) player.click(tap);
      string lockedWorld() => player.find("_locked")?.transform.parent.Find("_name").GetComponent<Text>().text;
      Assert.Equal("Farm", lockedWorld());

      player.click("_clickForwarder");
      Assert.Contains("_text: The purchase did not go through.", player.screen());
      player.click("OK");
      Assert.Equal("Farm", lockedWorld());

      OpenIAB.SetPaidForTests("full_game");
      player.click("_clickForwarder");
      Assert.Null(lockedWorld());
      Assert.DoesNotContain("_clickForwarder", player.screen());
    }
  }
}
