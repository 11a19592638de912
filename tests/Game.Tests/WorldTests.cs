using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Models;
using Assets.Code.Screens.ScreenElements;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests {
  public class WorldTests {
    public WorldTests() => PlayerLoop.reset();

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
  }
}
