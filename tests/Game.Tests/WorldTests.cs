using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens;
using Assets.Code.Screens.ScreenElements;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using OnePF;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests {
  public class WorldTests {
    public WorldTests() {
      PlayerLoop.reset();
      OpenIAB.ResetForTests();
    }

    [Fact]
    public void theLevelSelectShowsTheLevelsUpToTheNextOneUnlockedAndATapPicksOnlyAnUnlockedOne() {
      var binding = ScriptableObject.CreateInstance<WorldBinding>().with("_prefix", "w").with("_numberOfLevels", 3);
      var world = new WorldModel(binding, true, RxVal.cached(false));
      world.levelCompleted(0);
      var picked = new List<LevelModel>();
      world.levelPicked.subscribe(NeverDisposeDisposableTracker.instance, picked.Add);
      var panel = Placeholders.create<LevelSelectPanelGrid>("panel");
      panel.init(world);

      var buttons = panel.GetComponentsInChildren<LevelButton>();
      bool[] locked() => buttons.Select(b => b.transform.Find("_locked").gameObject.activeSelf).ToArray();
      Assert.Equal(new[] { "1", "2", "3" }, buttons.Select(b => b.levelText.text));
      Assert.Equal(new[] { false, false, true }, locked());
      Pointer.click(buttons[2].gameObject);
      Pointer.click(buttons[1].gameObject);
      Assert.Equal(new[] { new LevelId(1) }, picked.Select(l => l.id));

      world.levelCompleted(1);
      Assert.Equal(new[] { false, false, false }, locked());
    }
  
    static Player.Session worldSelect() {
      var player = new Player.Session();
      player.start(typeof(Loader));
      foreach (var tap in new[] { "_checkMark", "_continueButton", "collect", "_start" }) player.click(tap);
      return player;
    }

    static string lockedWorlds(Player.Session player) =>
      string.Join(",", Object.FindObjectsOfType<WorldButton>().Where(b => b.transform.Find("_locked").gameObject.activeSelf)
        .Select(b => b.transform.Find("_name").GetComponent<Text>().text).OrderBy(n => n));

    [Fact]
    public void aLockedWorldsTapOffersTheFullGameAndOpensNothingUntilItIsPaid() {
      var player = worldSelect();
      Assert.Equal("Farm,Space", lockedWorlds(player));
      player.click("Farm");
      Assert.Contains("_text: The purchase did not go through.", player.screen());
      Assert.DoesNotContain("buttonPrefab(Clone)", player.screen());
      player.click("OK");
      player.click("_clickForwarder");
      Assert.Contains("_text: The purchase did not go through.", player.screen());
      player.click("OK");
      Assert.Equal("Farm,Space", lockedWorlds(player));

      OpenIAB.SetPaidForTests("full_game");
      player.click("Farm");
      Assert.Equal("", lockedWorlds(player));
      Assert.DoesNotContain("_clickForwarder", player.screen());
      player.click("Farm");
      Assert.Contains("[buttonPrefab(Clone)]", player.screen());
    }

    [Fact]
    public void winningAWorldsLastLevelUnlocksTheNextWorldForGood() {
      PlayerPrefs.SetInt("world-levels-completed|city", 4);
      var player = worldSelect();
      player.click("City");
      player.click("buttonPrefab(Clone)");
      Assert.True(player.touch("_carPrefab(Clone)", "_finish"));
      PlayerLoop.runFor(10);
      player.click("_home");
      player.click("_start");
      Assert.Equal("Space", lockedWorlds(player));
      Assert.Equal(1, PlayerPrefs.GetInt("world-unlocked|farm"));
      player.click("Farm");
      Assert.Contains("[buttonPrefab(Clone)]", player.screen());
    }
  }
}
