/*
 * Button for an extra level that shows one of three persisted looks per level: newly unlocked,
 * unlocked but unplayed, or played. The look is kept in a per-player preference; panel refreshes
 * show or hide the button and move a level from newly unlocked to unvisited, and the first click
 * marks it visited.
 */
using AdvancedInspector;
using JetBrains.Annotations;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Data;
using Assets.Code;
using Assets.Code.Models;
using UnityEngine;

namespace Code.Screens.ScreenElements {
  public class ExtraLevelButtonMinecraft : ExtraLevelButtonBase {
    [SerializeField, NotNull, Help(HelpType.Info, "Gameobject which indicates extra level is unlocked and was played")]
    GameObject _visited;
    [SerializeField, NotNull, Help(HelpType.Info, "Gameobject which indicates extra level is unlocked and wasn't played")]
    GameObject _unvisited;
    [SerializeField, NotNull, Help(HelpType.Info, "Gameobject which indicates extra level became unlocked for the first time")]
    GameObject _newlyUnlocked;

    /// <summary>
    /// Stored as its byte value, so existing numbers must stay the same for saved states to read
    /// back correctly.
    /// </summary>
    enum VisualState : byte {
      NewUnvisited = 0,
      Unvisited = 1,
      Visited = 2
    }

    public override ExtraLevelButtonBase.Init create(
      ExtraLevelButtonBase backing, IDisposableTracker tracker, IObservable<Unit> panelWasRefreshed,
      IRxVal<bool> levelIsUnlocked, ExtraLevelId extraLevelId, WorldId worldId
    ) => new Init((ExtraLevelButtonMinecraft) backing, tracker, panelWasRefreshed, levelIsUnlocked, extraLevelId, worldId);

    public new class Init : ExtraLevelButtonBase.Init {
      public Init(
        ExtraLevelButtonMinecraft backing, IDisposableTracker tracker, IObservable<Unit> panelWasRefreshed,
        IRxVal<bool> levelIsUnlocked, ExtraLevelId extraLevelId, WorldId worldId
      ) : base(backing, tracker, panelWasRefreshed, levelIsUnlocked, extraLevelId, worldId) {
        // Defaults to NewUnvisited for a level that has no saved state yet.
        var state = PrefVal.player.custom(
          $"extra-level-button-state|{extraLevelId.prefKey}", VisualState.NewUnvisited,
          SerializedRW.map(SerializedRW.byte_, b => ((VisualState) b).some(), a => (byte) a)
        );

        // Exactly one of the three indicator objects is active for any state value.
        state.subscribe(tracker, visualState => {
          backing._newlyUnlocked.gameObject.SetActive(visualState == VisualState.NewUnvisited);
          backing._unvisited.gameObject.SetActive(visualState == VisualState.Unvisited);
          backing._visited.gameObject.SetActive(visualState == VisualState.Visited);
        });

        // Visibility follows the unlock flag on every refresh. A level is shown as newly unlocked
        // from the first refresh that finds it unlocked until the next one, which then demotes it
        // to Unvisited.
        var shownUnlocked = false;
        panelWasRefreshed.subscribe(tracker, _ => {
          backing.gameObject.SetActive(levelIsUnlocked.value);
          if (shownUnlocked && state.value == VisualState.NewUnvisited) state.value = VisualState.Unvisited;
          // If the level is locked again at a refresh, the flag clears, so a later unlock needs
          // two more refreshes before demotion.
          shownUnlocked = levelIsUnlocked.value;
        });

        // Only the first click completes the future, and it sets Visited without checking the
        // unlock flag.
        backing._clickZone.onClick.toFuture().onComplete(_ => state.value = VisualState.Visited);
      }
    }
  }
}
