using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Init;
using Assets.Code.Models;
using Assets.Code.Screens.ScreenElements;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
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
