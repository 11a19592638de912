using Assets.Code.Models;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.EventSystems;

namespace Assets.Code.Screens.ScreenElements {
  /// <summary>
  /// A panel of a world's level buttons, shown locked or unlocked on <see cref="refresh"/>, when the
  /// panel shows and whenever the world's progress changes.
  /// </summary>
  public abstract class LevelSelectPanelBase : UIBehaviour {
    protected readonly Subject<Unit> refreshed = new Subject<Unit>();

    protected override void OnEnable() => refresh();

    protected void init(WorldModel world) =>
      world.levelsCompleted.changes().subscribe(gameObject, _ => refresh());

    /// <summary>Shows each level button under the panel locked or unlocked, also while its screen is hidden.</summary>
    public void refresh() {
      foreach (var button in GetComponentsInChildren<LevelButton>(true)) if (button.gameObject.activeSelf) button.refresh();
      refreshed.push(F.unit);
    }
  }
}
