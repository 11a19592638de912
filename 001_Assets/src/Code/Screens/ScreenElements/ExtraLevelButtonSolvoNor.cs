/*
 * Button for a bonus level that shows a locked look, an unlocked look with gems still to collect,
 * or an unlocked look with all gems collected. Each panel refresh recomputes the look from the
 * unlock flag and per-gem collected preferences. The first refresh that finds the level unlocked
 * with gems remaining instead plays a one-time reveal animation, remembered in a per-level
 * preference.
 */
using System.Collections.Immutable;
using System.Linq;
using Assets.Code;
using Assets.Code.Models;
using Assets.Code.SolvoNor;
using com.beltelor.LORVARELLib.Collection;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.dispose;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Tween.fun_tween.path;
using com.beltelor.LORVARELLib.Tween.fun_tween;
using com.beltelor.LORVARELLib.Data;

namespace Code.Screens.ScreenElements {
  
  public class ExtraLevelButtonSolvoNor : ExtraLevelButtonBase, IMB_Awake {
    [SerializeField] private GameObject locked, unlockedAndHasGems, unlockedAndNoGemsLeft;
    [SerializeField] private Vector3PathBehaviour _newlyUnlocked;

    /// <summary>
    /// Starts in the locked look until the first panel refresh sets the real state.
    /// </summary>
    public void Awake() {
      locked.gameObject.SetActive(true);
      unlockedAndHasGems.gameObject.SetActive(false);
      unlockedAndNoGemsLeft.gameObject.SetActive(false);
    }

    public override ExtraLevelButtonBase.Init create(
      ExtraLevelButtonBase backing, IDisposableTracker tracker,
      IObservable<Unit> panelWasRefreshed, IRxVal<bool> levelIsUnlocked, ExtraLevelId extraLevelId,
      WorldId worldId
    ) => new Init((ExtraLevelButtonSolvoNor) backing, tracker, panelWasRefreshed, levelIsUnlocked, extraLevelId, worldId);

    public new class Init : ExtraLevelButtonBase.Init {
      public Init(
        ExtraLevelButtonSolvoNor backing, IDisposableTracker tracker,
        IObservable<Unit> panelWasRefreshed, IRxVal<bool> levelIsUnlocked, ExtraLevelId extraLevelId,
        WorldId worldId
      ) : base(backing, tracker, panelWasRefreshed, levelIsUnlocked, extraLevelId, worldId) {
        var unlockAnimShown = PrefVal.player.boolean($"bonus-level-unlock-anim-shown-{extraLevelId.prefKey}", false);

        // Gem preferences are built once; for a level without collectable gems this is None, and
        // refreshes then only toggle the locked object.
        var maybeGemPrefs = extraLevelId.maybeCollectableGems.map(collectableGems =>
          Enumerable2.fromImperative(collectableGems, gemId =>
            GemRewardBinding.gemWasCollectedInLevel(worldId, extraLevelId.prefKey, gemId)
          ).ToImmutableArray()
        );

        panelWasRefreshed.subscribe(tracker, _ => {
          var unlocked = levelIsUnlocked.value;
          backing.locked.gameObject.SetActive(!unlocked);
          // Iterating the option runs the body at most once.
          foreach (var gemPrefs in maybeGemPrefs) {
            // true if all gems were collected
            var collectedAll = gemPrefs.All(__ => __.value);
            // An empty gem list makes All return true, so such a level skips the animation and
            // shows the no-gems-left look.
            if (unlocked && !unlockAnimShown.value && !collectedAll) {
              // Set before playing, so refreshes during the animation take the normal branch
              // instead of restarting it.
              unlockAnimShown.value = true;
              // The locked look stays visible under the animation and is hidden when it ends.
              backing.locked.gameObject.SetActive(true);
              backing.unlockedAndHasGems.gameObject.SetActive(true);
              // Path movement and a scale-up to 1.6 run together for 1 second, then after a 0.3
              // second delay an elastic scale back to 1 takes 0.3 seconds.
              var timeline = TweenTimeline.parallel(
                Tweener.tweenTransformByPath(backing.unlockedAndHasGems.transform,  0f, 1f, backing._newlyUnlocked.path, Eases.sineIn, 1f),
                Tweener.tweenScale(backing.unlockedAndHasGems.transform, Vector3.one, Vector3.one * 1.6f, Eases.quartIn, 1f)
              ).appendWithDelay(
                Duration.fromSeconds(0.3f),
                Tweener.tweenScale(backing.unlockedAndHasGems.transform, Vector3.one * 1.6f, Vector3.one, Eases.elasticOut, 0.3f)
              ).build();
              var manager = timeline.managed();
              // The playback handle is tracked, so disposing the tracker also disposes it.
              tracker.track(manager.play());

              manager.onEnd.toFuture().onComplete(__ => {
                backing.locked.gameObject.SetActive(false);
              });
            } else {
              // Also taken while locked, when both unlocked looks are hidden; unlocked with 2 of 3
              // gems collected shows the has-gems look.
              backing.unlockedAndHasGems.gameObject.SetActive(unlocked && !collectedAll);
              backing.unlockedAndNoGemsLeft.gameObject.SetActive(unlocked && collectedAll);             
            }
          }
         
        });
      }
    }
  }

}
